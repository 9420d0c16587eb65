using System.Xml;
using UnityEngine;

/// <summary>
/// The picture frame of a tooltip: the hero a picture (or a hero code) shows, with its name,
/// class and grade, and its level when a hero node from the server is given. A picture that can
/// call its hero offers Bn_Call (under the CanSpawn mark), which sends heropic2_use for it and
/// closes the tooltip.
/// </summary>
public class CommonPictureInfo
{
	GameObject _tooltipGo;
	GameObject _frameGo;
	PictureData.HeroPic _pic;

	/// <summary>
	/// picture is a PictureData.HeroPic or a hero code (string).
	/// </summary>
	public void Init(CommonTooltip tooltip, XmlNode heroNode, object picture)
	{
		_tooltipGo = tooltip.GetTooltipGo();
		_frameGo = CommonUi.SetFrame(_tooltipGo, ResourcesBundle.Load("UiObj/Frame_PictureInfo") as GameObject);
		Transform tr = _frameGo.transform;

		PictureData.HeroPic pic = picture as PictureData.HeroPic;
		string heroCode = pic != null ? pic.code : picture as string;
		int level = 1;
		if (heroNode != null && heroNode.Attributes["level"] != null)
			level = System.Convert.ToInt32(heroNode.Attributes["level"].Value);

		Util.SetHeroThumb(tr.Find("Sprite_Thumb").GetComponent<UITexture>(), System.Convert.ToUInt32(heroCode), false, UIDrawCall.Clipping.AlphaClip);
		tr.Find("Label_Name").GetComponent<UILabel>().text = string.Format("Lv {0} {1}", level, TableData.GetStr("db_hero", heroCode, "name"));
		tr.Find("Sprite_Class").GetComponent<UISprite>().spriteName = Util.GetHeroClassSpriteName(TableData.GetInt("db_hero", heroCode, "class"));
		tr.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = Util.GetHeroGradeSpriteName(heroCode);
		tr.Find("CanSpawn").gameObject.SetActive(pic != null && pic.canCall);
		_pic = pic;
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	void OnClick(GameObject uiObj)
	{
		if (uiObj.name != "Bn_Call" || !uiObj.transform.IsChildOf(_frameGo.transform))
			return;
		Pj1.RequestWww("heropic2_use", Protocol.HeroPicUse.MakeInput(_pic.id), true);
		CommonUi.TooltipRemove(_tooltipGo, true);
	}

	public void Active()
	{
		_frameGo.SetActive(true);
	}

	public void Deactive()
	{
		_frameGo.SetActive(false);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		GameObject.Destroy(_tooltipGo);
		_tooltipGo = null;
		_frameGo = null;
	}
}
