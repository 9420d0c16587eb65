using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The battle body of a hero: the frame object with its mirrored DirDependent part and pooled model,
/// its header UI, its state effects and the number popups over it.
/// </summary>
public class BtHeroCmpt : MonoBehaviour
{
	public BtPos _btPos = BtPos.kInvalid;
	public GameObject _heroModelGo;
	public string _stateStrSet = string.Empty;
	public StateFxMgr _stateFxMgr;

	public static BtHeroCmpt Create(uint heroPersonCode, uint heroIid)
	{
		GameObject go = Util.CreateGameObject(ResourcesBundle.Load("Battle/BattleHero"), null);
		BtHeroCmpt heroCmpt = go.AddComponent<BtHeroCmpt>();
		heroCmpt._heroModelGo = Pj1._gameMgr.PopHeroModelFromHeroPersonCode(go.transform.Find("DirDependent").gameObject, heroPersonCode.ToString());
		heroCmpt._stateFxMgr = new StateFxMgr(heroCmpt);
		Pj1._battleUiMgr.CreateHeroHeader(heroCmpt, heroIid);
		heroCmpt.GetHeroHeaderUi().SetActive(true);
		return heroCmpt;
	}

	public static void Release(BtHeroCmpt heroCmpt)
	{
		heroCmpt._stateFxMgr.Clear();
		Pj1._battleUiMgr.RemoveHeroHeader(heroCmpt);
		Pj1._gameMgr.GiveBackHeroModel(heroCmpt._heroModelGo);
		Destroy(heroCmpt.gameObject);
	}

	public GameObject GetHeroHeaderUi()
	{
		return Pj1._battleUiMgr.GetHeroHeader(this);
	}

	public void SetPos(BtPos pos)
	{
		_btPos = pos;
		transform.position = Util.GetScrPos(pos);
	}

	/// <summary>
	/// +1 faces right, -1 faces left; only the DirDependent part is mirrored, not the header.
	/// </summary>
	public void SetDir(int dir)
	{
		Transform dirTr = transform.Find("DirDependent");
		Vector3 scale = dirTr.localScale;
		scale.x = Mathf.Abs(scale.x) * dir;
		dirTr.localScale = scale;
	}

	public void SetGaugeTurnHighlight(bool isOn)
	{
		GetHeroHeaderUi().transform.Find("Gauge/Sprite_TurnHighlight").gameObject.SetActive(isOn);
	}

	/// <summary>
	/// The state set is a comma separated list of BtHero.State names; effects start for states that
	/// came and end for states that went.
	/// </summary>
	public void ApplyState(string newStateStrSet)
	{
		List<string> oldStateList = Util.Split(_stateStrSet, ",");
		List<string> newStateList = Util.Split(newStateStrSet, ",");
		foreach (string state in oldStateList)
		{
			if (!newStateList.Contains(state))
			{
				_stateFxMgr.EndState(state);
			}
		}
		foreach (string state in newStateList)
		{
			if (!oldStateList.Contains(state))
			{
				_stateFxMgr.StartState(state);
			}
		}
		_stateStrSet = newStateStrSet;
	}

	/// <summary>
	/// At time, pops the hp change over the header and moves the hp gauge when hp is given (not -1).
	/// Returns the time the next popup on this hero may start.
	/// </summary>
	public float ShowHpChange(float time, BtHero.HpVarType hpVarType, int count, int exCount, bool isCritical, int hp, int maxHp)
	{
		string text = string.Empty;
		Color color = Color.white;
		if (hpVarType == BtHero.HpVarType.Damage)
		{
			text = exCount > 0 ? string.Format("-{0} (-{1})", count, exCount) : string.Format("-{0}", count);
			color = isCritical ? Color.yellow : Color.red;
		}
		else if (hpVarType == BtHero.HpVarType.Heal || count > 0)
		{
			text = string.Format("+{0}", count);
			color = Color.green;
		}
		float gaugeValue = (hp >= 0 && maxHp > 0) ? (float)hp / maxHp : -1f;
		Pj1._btTriggerMgr.AddTrigger(new NumberPopup(time, this, text, color, gaugeValue));
		return time + kPopupGap;
	}

	public float ShowSpChange(float time, bool isMp, int addValue)
	{
		Pj1._btTriggerMgr.AddTrigger(new NumberPopup(time, this, string.Format("{0}{1} {2}", addValue >= 0 ? "+" : string.Empty, addValue, isMp ? "MP" : "SP"), Color.cyan, -1f));
		return time + kPopupGap;
	}

	public float ShowProtectedCount(float time, int protectedCount)
	{
		Pj1._btTriggerMgr.AddTrigger(new NumberPopup(time, this, string.Format("({0})", protectedCount), Color.white, -1f));
		return time + kPopupGap;
	}

	const float kPopupGap = 0.3f;

	/// <summary>
	/// Shows a text on the header's number label for a second, and sets the hp gauge when the value
	/// is not negative.
	/// </summary>
	class NumberPopup : HtTrigger
	{
		BtHeroCmpt _heroCmpt;
		string _text;
		Color _color;
		float _hpGaugeValue;

		public NumberPopup(float time, BtHeroCmpt heroCmpt, string text, Color color, float hpGaugeValue) : base(time)
		{
			_heroCmpt = heroCmpt;
			_text = text;
			_color = color;
			_hpGaugeValue = hpGaugeValue;
		}

		public override void Fire()
		{
			Transform headerTr = _heroCmpt.GetHeroHeaderUi().transform;
			if (_text.Length > 0)
			{
				UILabel label = headerTr.Find("Label_Number").GetComponent<UILabel>();
				label.text = _text;
				label.color = _color;
				label.gameObject.SetActive(true);
				Pj1._btTriggerMgr.AddTrigger(new NumberHide(_time + 1f, label, _text));
			}
			if (_hpGaugeValue >= 0f)
			{
				headerTr.Find("Gauge/Slider_Hp").GetComponent<UISlider>().value = _hpGaugeValue;
			}
		}
	}

	/// <summary>
	/// Hides the label unless a later popup has put its own text in it.
	/// </summary>
	class NumberHide : HtTrigger
	{
		UILabel _label;
		string _text;

		public NumberHide(float time, UILabel label, string text) : base(time)
		{
			_label = label;
			_text = text;
		}

		public override void Fire()
		{
			if (_label.text == _text)
			{
				_label.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// One looping effect per state that has one in the viewer resource's state_fx_list.
	/// </summary>
	public class StateFxMgr
	{
		BtHeroCmpt _heroCmpt;
		Dictionary<string, GameObject> _stateFxDict = new Dictionary<string, GameObject>();

		public StateFxMgr(BtHeroCmpt heroCmpt)
		{
			_heroCmpt = heroCmpt;
		}

		public void StartState(string stateName)
		{
			XmlNode stateNode = XmlRes.GetHeroActionViewerResNode().SelectSingleNode(string.Format("./state_fx_list/state[@name='{0}']", stateName));
			if (stateNode == null || _stateFxDict.ContainsKey(stateName) || stateNode.Attributes["fx_name"].Value.Length == 0)
			{
				return;
			}
			GameObject fxGo = Util.CreateGameObject(ResourcesBundle.Load(string.Format("BattleFx/{0}", stateNode.Attributes["fx_name"].Value)), _heroCmpt.gameObject);
			fxGo.transform.localPosition = Vector3.zero;
			_stateFxDict.Add(stateName, fxGo);
		}

		public void EndState(string stateName)
		{
			if (_stateFxDict.ContainsKey(stateName))
			{
				Destroy(_stateFxDict[stateName]);
				_stateFxDict.Remove(stateName);
			}
		}

		public void Clear()
		{
			foreach (GameObject fxGo in _stateFxDict.Values)
			{
				Destroy(fxGo);
			}
			_stateFxDict.Clear();
		}
	}
}
