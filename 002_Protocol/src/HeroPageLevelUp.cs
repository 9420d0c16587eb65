using UnityEngine;

/// <summary>
/// The hero page's level-up tab: the hero's level and exp, and the exp cherries owned; Bn_Exp1..3
/// feed one cherry of that kind to the hero below its max level. The other tabs derive from it for
/// the showing, hiding and handlers, with their own Draw, buttons and event of a done request.
/// </summary>
public class HeroPageLevelUp
{
	static readonly GameData.Cherry[] kExpCherries = { GameData.Cherry.Exp1, GameData.Cherry.Exp2, GameData.Cherry.Exp3 };

	protected HeroPage _heroPage;
	protected GameObject _go;
	bool _isActive;

	public virtual void Init(HeroPage heroPage, GameObject go)
	{
		_heroPage = heroPage;
		_go = go;
		_go.SetActive(false);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		_heroPage = null;
		_go = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active()
	{
		_isActive = true;
		_go.SetActive(true);
		Draw();
	}

	public virtual void Deactive()
	{
		_isActive = false;
		_go.SetActive(false);
	}

	public void Update()
	{
	}

	protected virtual void Draw()
	{
		HeroData.Hero hero = _heroPage.GetHero();
		_go.transform.Find("Label_Level").GetComponent<UILabel>().text = string.Format("Lv {0} / {1}", hero._level, hero.GetMaxLevel());
		_go.transform.Find("Label_Exp").GetComponent<UILabel>().text = string.Format("{0} / {1}", hero._exp, hero._nextExp);
		_go.transform.Find("ProgressBar_Exp").GetComponent<UIProgressBar>().value = (float)hero._exp / hero._nextExp;
		for (int i = 0; i < kExpCherries.Length; ++i)
		{
			Transform bn = _go.transform.Find(string.Format("Bn_Exp{0}", i + 1));
			bn.Find("Label_Count").GetComponent<UILabel>().text = string.Format("×{0}", GameData._userData._cherryCntDict[kExpCherries[i]]);
			bn.Find("Label_Exp").GetComponent<UILabel>().text = string.Format("+{0}", Util.GetCherryExp(kExpCherries[i]));
		}
	}

	protected virtual Pj1.GameEvent UpEvent()
	{
		return Pj1.GameEvent.HeroDevelopExpOutput;
	}

	protected virtual bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (!_isActive || gameEvent != UpEvent())
			return false;
		_heroPage.HeroUp();
		Draw();
		return false;
	}

	protected virtual void OnClick(GameObject uiObj)
	{
		if (!_isActive || !uiObj.name.StartsWith("Bn_Exp"))
			return;
		int index = System.Convert.ToInt32(uiObj.name.Substring("Bn_Exp".Length)) - 1;
		HeroData.Hero hero = _heroPage.GetHero();
		// Without a cherry of the kind, or at the max level, nothing is fed.
		if (GameData._userData._cherryCntDict[kExpCherries[index]] > 0 && hero._level < hero.GetMaxLevel())
			Pj1.RequestWww("hero_develop_exp", Protocol.HeroDevelopExp.MakeInput(hero._id, kExpCherries[index]), true);
	}
}
