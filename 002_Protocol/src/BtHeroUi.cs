using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gauges, level and state skill icons in a hero's header: hp and sp (or mp) sliders that slide
/// to a new value over a given time, and one icon per state skill on the hero.
/// </summary>
public class BtHeroUi
{
	public enum EventType
	{
		Critical,
		CounterAtk,
		Rampage,
		Evade,
	}

	public enum GaugeType
	{
		Hp,
		Sp,
	}

	class GaugeMove
	{
		public UISlider _slider;
		public float _fromValue;
		public float _toValue;
		public float _startTime;
		public float _dur;
	}

	public GameObject _heroUiGo;
	public Transform _gaugeTr;
	GameObject _stateSkillIconTemplateGo;
	Transform _stateSkillIconGridTr;
	Dictionary<StateSkillId, GameObject> _stateSkillIconDict = new Dictionary<StateSkillId, GameObject>();
	List<GaugeMove> _gaugeMoveList = new List<GaugeMove>();

	public void Init(BtHero btHero, BtHero.Side side, GameObject battleUiPageGo, int classType)
	{
		_heroUiGo = btHero._heroCmpt.GetHeroHeaderUi();
		_gaugeTr = _heroUiGo.transform.Find("Gauge");
		// The sp gauge is the mana gauge for classes 3 and 4.
		_gaugeTr.Find("Slider_Sp/Foreground").GetComponent<UISprite>().spriteName = (classType == BattleSetting.kClassType_Warrior || classType == BattleSetting.kClassType_Specialist) ? "battle_sp" : "battle_mana";
		_gaugeTr.Find("Sprite_Sp_Full").gameObject.SetActive(false);
		_heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(false);
		_heroUiGo.transform.Find("Sprite_Side").GetComponent<UISprite>().spriteName = side == BtHero.Side.Left ? "battle_side_left" : "battle_side_right";
		_stateSkillIconTemplateGo = battleUiPageGo.transform.Find("Anchor/StateSkillIcon").gameObject;
		_stateSkillIconGridTr = _heroUiGo.transform.Find("StateSkill");
		SetGaugeTurnHighlight(false);
	}

	public void Uninit()
	{
		foreach (GameObject iconGo in _stateSkillIconDict.Values)
		{
			GameObject.Destroy(iconGo);
		}
		_stateSkillIconDict.Clear();
		_gaugeMoveList.Clear();
		_heroUiGo = null;
		_gaugeTr = null;
	}

	public void Update()
	{
		float curTime = Time.time;
		for (int i = 0; i < _gaugeMoveList.Count; )
		{
			GaugeMove move = _gaugeMoveList[i];
			if (curTime < move._startTime)
			{
				++i;
				continue;
			}
			float ratio = move._dur > 0f ? Mathf.Min((curTime - move._startTime) / move._dur, 1f) : 1f;
			move._slider.value = move._fromValue + (move._toValue - move._fromValue) * ratio;
			if (ratio >= 1f)
			{
				_gaugeMoveList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}

	public void SetLevelTextOnGaugeUi(int level, uint heroCode)
	{
		_gaugeTr.Find("Label_Level").GetComponent<UILabel>().text = string.Format("Lv{0}", level);
		_gaugeTr.Find("Sprite_Class").GetComponent<UISprite>().spriteName = Util.GetHeroClassSpriteName(TableData.GetInt("db_hero", heroCode.ToString(), "class"));
	}

	/// <summary>
	/// The gauge slides from its current value to value between startTime and startTime + dur; a
	/// zero dur sets it at once. exValue goes to the gauge's Ex bar, when it has one.
	/// </summary>
	public void SetGauge(GaugeType gaugeType, float value, float exValue, float startTime, float dur)
	{
		Transform sliderTr = _gaugeTr.Find(gaugeType == GaugeType.Hp ? "Slider_Hp" : "Slider_Sp");
		UISlider slider = sliderTr.GetComponent<UISlider>();
		Transform exTr = sliderTr.Find("Ex");
		if (exTr != null)
		{
			exTr.GetComponent<UISlider>().value = exValue;
		}
		_gaugeMoveList.RemoveAll(move => move._slider == slider);
		if (dur <= 0f && startTime <= Time.time)
		{
			slider.value = value;
			return;
		}
		GaugeMove newMove = new GaugeMove();
		newMove._slider = slider;
		newMove._fromValue = slider.value;
		newMove._toValue = value;
		newMove._startTime = startTime;
		newMove._dur = dur;
		_gaugeMoveList.Add(newMove);
	}

	public void SetGaugeTurnHighlight(bool isOn)
	{
		_gaugeTr.Find("Sprite_TurnHighlight").gameObject.SetActive(isOn);
	}

	public void SetGaugeVisible(bool isVisible)
	{
		_heroUiGo.SetActive(isVisible);
	}

	public void AddStateSkillIcon(StateSkillId stateSkillId)
	{
		GameObject iconGo = Util.AddUiObj(_stateSkillIconGridTr.gameObject, _stateSkillIconTemplateGo);
		iconGo.SetActive(true);
		iconGo.GetComponent<UISprite>().spriteName = stateSkillId._skillCode.ToString();
		// Icons line up left to right in the order they came.
		iconGo.transform.localPosition = new Vector3(_stateSkillIconDict.Count * kStateSkillIconGap, 0f, 0f);
		_stateSkillIconDict[stateSkillId] = iconGo;
	}

	public void RemoveStateSkillIcon(StateSkillId stateSkillId)
	{
		GameObject.Destroy(_stateSkillIconDict[stateSkillId]);
		_stateSkillIconDict.Remove(stateSkillId);
		int idx = 0;
		foreach (GameObject iconGo in _stateSkillIconDict.Values)
		{
			iconGo.transform.localPosition = new Vector3(idx++ * kStateSkillIconGap, 0f, 0f);
		}
	}

	/// <summary>
	/// A state skill that just worked swells once.
	/// </summary>
	public void WriggleStateSkillIcon(StateSkillId stateSkillId)
	{
		if (_stateSkillIconDict.ContainsKey(stateSkillId))
		{
			GameObject iconGo = _stateSkillIconDict[stateSkillId];
			BattleUiDynamic.Add(new BattleUiDynamic.Scale(iconGo, Time.time, Time.time + 0.3f, Vector3.one * 1.5f, Vector3.one));
		}
	}

	/// <summary>
	/// True when one of the state skills is marked with extra_buff_fx 1 in db_skill.
	/// </summary>
	public bool IsShowExtraBuffFx(List<StateSkillId> appliedStateSkillIdList)
	{
		foreach (StateSkillId stateSkillId in appliedStateSkillIdList)
		{
			if (TableData.GetStr("db_skill", stateSkillId._skillCode.ToString(), "extra_buff_fx") == "1")
			{
				return true;
			}
		}
		return false;
	}

	const float kStateSkillIconGap = 0.06f;
}
