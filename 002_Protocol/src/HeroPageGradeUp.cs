using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero page's grade tab: the hero's grade and grade exp, and the pictures of the same
/// person the player holds (or the ones handed over); Bn_Consume feeds the first of them to the
/// hero for grade exp.
/// </summary>
public class HeroPageGradeUp
{
	HeroPage _heroPage;
	GameObject _go;
	bool _isActive;
	List<PictureData.HeroPic> _paramPicList;
	List<PictureData.HeroPic> _picList = new List<PictureData.HeroPic>();
	PictureData.HeroPic _consumePic;

	public void Init(HeroPage heroPage, GameObject go)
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

	public void Active(List<PictureData.HeroPic> paramPicList)
	{
		_isActive = true;
		_paramPicList = paramPicList;
		_go.SetActive(true);
		Draw();
	}

	public void Deactive()
	{
		_isActive = false;
		_paramPicList = null;
		_go.SetActive(false);
	}

	public void Update()
	{
	}

	void Draw()
	{
		HeroData.Hero hero = _heroPage.GetHero();
		uint personCode = Util.GetHeroPersonCode(hero._code);
		_picList.Clear();
		foreach (PictureData.HeroPic pic in _paramPicList != null ? _paramPicList : GameData._pictureData._heroPicList)
		{
			if (GameData._pictureData._heroPicList.Contains(pic) && Util.GetHeroPersonCode(pic.code) == personCode)
				_picList.Add(pic);
		}

		_go.transform.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = Util.GetHeroGradeSpriteName(hero._code.ToString());
		_go.transform.Find("Label_GradeExp").GetComponent<UILabel>().text = string.Format("{0} / {1}", hero._gradeExp, hero._nextGradeExp);
		_go.transform.Find("ProgressBar_Grade").GetComponent<UIProgressBar>().value = (float)hero._gradeExp / hero._nextGradeExp;
		_go.transform.Find("Label_PicCount").GetComponent<UILabel>().text = string.Format("×{0}", _picList.Count);
		_go.transform.Find("Bn_Consume").gameObject.SetActive(_picList.Count > 0);
	}

	bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (!_isActive || gameEvent != Pj1.GameEvent.HeroPicConsumeOutput)
			return false;
		// The picture fed is gone.
		GameData._pictureData.Remove(_consumePic);
		_heroPage.HeroUp();
		Draw();
		return false;
	}

	void OnClick(GameObject uiObj)
	{
		if (!_isActive || uiObj.name != "Bn_Consume" || _picList.Count == 0)
			return;
		_consumePic = _picList[0];
		Pj1.RequestWww("heropic2_consume", Protocol.HeroPicConsume.MakeInput(_heroPage.GetHero()._id, _consumePic.id), true);
	}
}
