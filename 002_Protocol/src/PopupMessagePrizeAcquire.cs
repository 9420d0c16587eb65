/*
 * Shows the prizes just received. Init builds the hidden page on the popup layer and registers for
 * clicks; SetPopupType must come before Active, which sets the icon and prize lines and shows the
 * page; the close button hides it and calls the handler Active was given.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The popup that tells the prizes just received; its icon follows the popup type. Closing it
/// calls the close handler given to Active.
/// </summary>
public class PopupMessagePrizeAcquire
{
	public delegate void OnCloseHandler();

	private GameObject _pageGo;
	private CommonPrize.CommonType _popupType = CommonPrize.CommonType.Invalid;
	private OnCloseHandler _onCloseHandler;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_Popup_PrizeAcquire", true, true, true, true);
		Util.SetLayerAsLayerIdx(_pageGo.transform, (int)Pj1.Layer.Popup);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void SetPopupType(CommonPrize.CommonType popupType)
	{
		_popupType = popupType;
	}

	public void Active(List<CommonPrize> prizeList, OnCloseHandler onCloseHandler)
	{
		_onCloseHandler = onCloseHandler;

		string iconName = string.Empty;
		// Any type other than Gold, Silver or Stone, including the Invalid start value, leaves the
		// icon name empty.
		switch (_popupType)
		{
		case CommonPrize.CommonType.Gold: iconName = "icon_goldcoin"; break;
		case CommonPrize.CommonType.Silver: iconName = "icon_silvercoin"; break;
		case CommonPrize.CommonType.Stone: iconName = "polish_stone"; break;
		}
		_pageGo.transform.Find("Anchor/Sprite_Icon").GetComponent<UISprite>().spriteName = iconName;

		List<string> lines = new List<string>();
		for (int i = 0; i < prizeList.Count; i++)
			lines.Add(string.Format("{0} x{1:N0}", prizeList[i].Type, prizeList[i].GetParam(CommonPrize.ParamType.count)));
		_pageGo.transform.Find("Anchor/Label_Prize").GetComponent<UILabel>().text = string.Join("\n", lines.ToArray());

		_pageGo.SetActive(true);
	}

	public void Update()
	{
	}

	private void OnClick(GameObject uiObj)
	{
		if (!_pageGo.activeSelf || uiObj.name != "Bn_PrizeAcquireClose")
			return;

		_pageGo.SetActive(false);
		if (_onCloseHandler != null)
			_onCloseHandler();
	}
}
