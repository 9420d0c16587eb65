using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero page's grade tab: the hero's grade and grade exp, and the pictures of the same
/// person the player holds (or the ones handed over); Bn_Picture opens the picture picker and
/// Bn_Consume feeds the picture chosen there to the hero for grade exp.
/// </summary>
public class HeroPageGradeUp : HeroPageLevelUp
{
	List<PictureData.HeroPic> _paramPicList;
	List<PictureData.HeroPic> _picList = new List<PictureData.HeroPic>();
	PictureData.HeroPic _consumePic;
	PopupPictureScroll _popupPictureScroll = new PopupPictureScroll();

	public override void Init(HeroPage heroPage, GameObject go)
	{
		base.Init(heroPage, go);
		_popupPictureScroll.Init(OnSelectPicture);
	}

	public void Active(List<PictureData.HeroPic> paramPicList)
	{
		_paramPicList = paramPicList;
		_consumePic = null;
		Active();
	}

	public override void Deactive()
	{
		base.Deactive();
		_popupPictureScroll.Deactive();
	}

	void OnSelectPicture(PictureData.HeroPic pic)
	{
		_consumePic = pic;
		_popupPictureScroll.Deactive();
		Draw();
	}

	protected override void Draw()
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
		_go.transform.Find("Label_Picture").GetComponent<UILabel>().text = _consumePic != null ? TableData.GetStr("db_hero", _consumePic.code, "name") : string.Empty;
		_go.transform.Find("Bn_Consume").gameObject.SetActive(_picList.Count > 0);
	}

	protected override Pj1.GameEvent UpEvent()
	{
		return Pj1.GameEvent.HeroPicConsumeOutput;
	}

	protected override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		// The picture fed is gone.
		if (IsActive() && gameEvent == UpEvent())
		{
			GameData._pictureData.Remove(_consumePic);
			_consumePic = null;
		}
		return base.OnGameEvent(gameEvent, eventData);
	}

	protected override void OnClick(GameObject uiObj)
	{
		_popupPictureScroll.OnClick(uiObj);
		if (IsActive() && uiObj.name == "Bn_Picture")
			_popupPictureScroll.Active(_heroPage.GetHero()._code, _paramPicList);
		// With no picture chosen, nothing is fed.
		if (IsActive() && uiObj.name == "Bn_Consume" && _consumePic != null)
			Pj1.RequestWww("heropic2_consume", Protocol.HeroPicConsume.MakeInput(_heroPage.GetHero()._id, _consumePic.id), true);
	}
}
