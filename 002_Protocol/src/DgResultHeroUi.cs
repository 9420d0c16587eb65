using System.Xml;
using UnityEngine;

/// <summary>
/// The heroes of a won battle on the result screen: they cheer (WINANI), then show the exp each
/// got (EXP), then stay until their close button or the page closes (END).
/// </summary>
public class DgResultHeroUi
{
	public enum Battle
	{
		Dungeon,
		PvP,
		Expedition,
	}

	public enum ANIMATION_STEP
	{
		WINANI,
		EXP,
		END,
	}

	const int kSlotCount = 5;

	GameObject _pageGo;
	GameObject[] _heroModelGoArr = new GameObject[kSlotCount];
	TeamData.Team _team;
	XmlNode _heroListNode;
	ANIMATION_STEP _step;
	float _stepEndTime;

	/// <summary>
	/// heroListNode holds hero (id, get_exp) entries of the battle end reply; null shows no exp.
	/// </summary>
	public void Activate(TeamData.Team team, Battle battle, XmlNode heroListNode, ANIMATION_STEP startStep)
	{
		if (_pageGo == null)
		{
			_pageGo = Util.AddUiPage("UiPage/UI_ResultHero", true, true, true, true);
			Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		}
		_team = team;
		_heroListNode = heroListNode;
		_pageGo.transform.Find("Anchor/Label_Title").GetComponent<UILabel>().text = TableData.GetStr("db_text_ui", string.Format("result_title_{0}", battle));
		for (int i = 0; i < kSlotCount; ++i)
		{
			Transform slotTr = _pageGo.transform.Find(string.Format("Anchor/Hero_{0}", i));
			bool isUsed = i < team._dpHeroList.Count;
			slotTr.gameObject.SetActive(isUsed);
			slotTr.Find("Label_Exp").gameObject.SetActive(false);
			if (isUsed)
			{
				TeamData.Team.DpHero dpHero = team._dpHeroList[i];
				slotTr.Find("Label_Level").GetComponent<UILabel>().text = string.Format("Lv{0}", dpHero._level);
				_heroModelGoArr[i] = Pj1._gameMgr.PopHeroModel(slotTr.Find("Model").gameObject, dpHero._code.ToString());
			}
		}
		_pageGo.SetActive(true);
		SetStep(startStep);
	}

	public void Uninit()
	{
		for (int i = 0; i < kSlotCount; ++i)
		{
			if (_heroModelGoArr[i] != null)
			{
				Pj1._gameMgr.GiveBackHeroModel(_heroModelGoArr[i]);
				_heroModelGoArr[i] = null;
			}
		}
		if (_pageGo != null)
		{
			Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
			GameObject.Destroy(_pageGo);
			_pageGo = null;
		}
	}

	public void Update()
	{
		if (_pageGo == null || _step == ANIMATION_STEP.END || Time.time < _stepEndTime)
		{
			return;
		}
		SetStep(_step + 1);
	}

	/// <summary>
	/// The close button hides the heroes; the page that opened them goes on to its reward panel.
	/// </summary>
	void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_CloseResultWinPopup")
			_pageGo.SetActive(false);
	}

	void SetStep(ANIMATION_STEP step)
	{
		_step = step;
		_stepEndTime = Time.time;
		for (int i = 0; i < _team._dpHeroList.Count && i < kSlotCount; ++i)
		{
			SkeletonAnimation skelAni = _heroModelGoArr[i].GetComponent<SkeletonAnimation>();
			if (step == ANIMATION_STEP.WINANI)
			{
				Ani.Play(skelAni, "Win", "Idle");
				_stepEndTime = Mathf.Max(_stepEndTime, Time.time + Ani.GetDur(skelAni, "Win"));
			}
			else if (step == ANIMATION_STEP.EXP && _heroListNode != null)
			{
				XmlNode heroNode = _heroListNode.SelectSingleNode(string.Format("./hero[@id='{0}']", _team._dpHeroList[i]._id));
				if (heroNode != null && heroNode.Attributes["get_exp"] != null)
				{
					Transform expTr = _pageGo.transform.Find(string.Format("Anchor/Hero_{0}/Label_Exp", i));
					expTr.GetComponent<UILabel>().text = string.Format("+{0} EXP", heroNode.Attributes["get_exp"].Value);
					expTr.gameObject.SetActive(true);
				}
			}
		}
	}
}
