/*
 * Shows what a released hero gave. Init clones the popup prefab under the parent, keeps it hidden
 * and registers OnClick with the game manager. RecieveHeroFire fills the thumb and the exp amount
 * from the reply and shows the popup. Bn_Ok hides it and calls the end callback. Uninit undoes
 * what Init set up.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// The popup that shows what a release gave (the reply's prize, already counted in the user
/// data by the reply); Bn_Ok closes it and reports the end.
/// </summary>
public class ItemExtractResultPopup
{
	GameObject _popupGo;
	System.Action _onEnd;

	public void Init(GameObject parentGo, System.Action onEnd)
	{
		_popupGo = Util.AddUiObj(parentGo, ResourcesBundle.Load("UiObj/Popup_ItemExtractResult") as GameObject);
		Util.RegisterUIButtonMessage(_popupGo);
		_popupGo.SetActive(false);
		_onEnd = onEnd;
		// The handler is keyed on this instance, and Uninit removes it with the same key, so each
		// Init needs a matching Uninit.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Object.Destroy(_popupGo);
		_popupGo = null;
		_onEnd = null;
	}

	public bool IsActivate()
	{
		return _popupGo.activeSelf;
	}

	public void Deactivate()
	{
		_popupGo.SetActive(false);
	}

	public void SetTitle(string title)
	{
		_popupGo.transform.Find("Label_Title").GetComponent<UILabel>().text = title;
	}

	public void RecieveHeroFire(XmlDocument outputDoc, uint heroCode)
	{
		Util.SetHeroThumb(_popupGo.transform.Find("Sprite_Thumb").GetComponent<UITexture>(), heroCode, false, UIDrawCall.Clipping.AlphaClip);

		int gold, silver, food, fpoint, scochStone, picid, code, itemid, itemcode, itemlevel, exp, vit, intl, spr, spd, str;
		XmlNode prizeNode = outputDoc.DocumentElement.SelectSingleNode("hero_delete/prize");
		// Set first because GetPrizeData is only called when the reply has a hero_delete/prize
		// node; without that node the label reads ×0.
		exp = 0;
		if (prizeNode != null)
			Util.GetPrizeData(prizeNode, out gold, out silver, out food, out fpoint, out scochStone, out picid, out code, out itemid, out itemcode, out itemlevel,
			                  out exp, out vit, out intl, out spr, out spd, out str, false);
		// Mathf.Max keeps a negative exp off the label: -5 shows as ×0.
		_popupGo.transform.Find("Label_Value").GetComponent<UILabel>().text = string.Format("{0} ×{1}", CherryUtil.GetCherryName("exp"), Mathf.Max(exp, 0));
		_popupGo.SetActive(true);
	}

	void OnClick(GameObject uiObj)
	{
		// Clicks are ignored while the popup is hidden or after Uninit has cleared _popupGo, and
		// so are clicks on any button other than Bn_Ok.
		if (_popupGo == null || !_popupGo.activeSelf || uiObj.name != "Bn_Ok")
			return;
		// The popup is hidden before _onEnd runs, so the callback already sees it closed.
		Deactivate();
		if (_onEnd != null)
			_onEnd();
	}
}
