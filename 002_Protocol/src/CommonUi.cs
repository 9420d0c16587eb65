using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The common UI shared by every stage: pages built in GameMgr.Init, the prefabs the common
/// widgets copy from UI_Common, the open tooltips and the developer error popup.
/// </summary>
public class CommonUi
{
	public static GameObject _commonGo = null;
	public static GameObject _frameUi = null;
	public static GameObject _fadeInOutUi = null;
	public static GameObject _waitingPopup = null;
	public static BasicMsgBox _basicMsgBox = null;
	public static CommonTopUI _topUiOfCampPage = null;

	public static GameObject _item = null;
	public static GameObject _card = null;
	public static GameObject _picture = null;
	public static GameObject _goToShopGamble = null;
	public static GameObject _popupHorScroll = null;
	public static GameObject _popupPrizeInfoGo = null;
	public static GameObject _iFrameHeroInfoGo = null;
	public static GameObject _iFrameUnitInfoGo = null;
	public static GameObject _iFrameWantedInfoGo = null;

	public static Vector3 _tooltipLeftPos = new Vector3(-300.0f, 0.0f, 0.0f);
	public static Vector3 _tooltipRightPos = new Vector3(300.0f, 0.0f, 0.0f);
	public static Vector3 _tooltipCenterPos = Vector3.zero;
	public static Vector3 _bookLeftPos = new Vector3(-320.0f, 0.0f, 0.0f);
	public static Vector3 _bookRightPos = new Vector3(320.0f, 0.0f, 0.0f);

	/// <summary>
	/// Extra layers that the page on top asks new tooltips to be raised by.
	/// </summary>
	public static int _layerOffset = 0;

	public static Dictionary<GameObject, CommonTooltip> _commonTooltipList = new Dictionary<GameObject, CommonTooltip>();

	private static GameObject _devErrorPopup = null;

	public static void Init()
	{
		Transform tr = _commonGo.transform;
		_item = tr.Find("Item").gameObject;
		_card = tr.Find("Card").gameObject;
		_picture = tr.Find("Picture").gameObject;
		_goToShopGamble = tr.Find("GoToShopGamble").gameObject;
		_popupHorScroll = tr.Find("PopupHorScroll").gameObject;
		_popupPrizeInfoGo = tr.Find("PopupPrizeInfo").gameObject;
		_iFrameHeroInfoGo = tr.Find("Frame_HeroInfo").gameObject;
		_iFrameUnitInfoGo = tr.Find("Frame_UnitInfo").gameObject;
		_iFrameWantedInfoGo = tr.Find("Frame_WantedInfo").gameObject;
		_devErrorPopup = tr.Find("Anchor/DevErrorPopup").gameObject;
		_devErrorPopup.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(typeof(CommonUi), OnClick);
	}

	public static void Update()
	{
	}

	private static void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_DevErrorClose")
			_devErrorPopup.SetActive(false);
	}

	/// <summary>
	/// Prints the message and shows it in the developer popup once the common page exists.
	/// </summary>
	public static void SetDevErrorPopup(string msg)
	{
		HtLog.LogError(msg);

		if (_devErrorPopup == null)
			return;

		_devErrorPopup.transform.Find("Label_Msg").GetComponent<UILabel>().text = msg;
		_devErrorPopup.SetActive(true);
	}

	public static void SetDevExceptionPopup(System.Exception exception)
	{
		SetDevErrorPopup(exception.ToString());
	}

	/// <summary>
	/// Copies a frame prefab into a tooltip and gives it the tooltip's layer.
	/// </summary>
	public static GameObject SetFrame(GameObject tooltipGo, GameObject framePrefab)
	{
		GameObject frameGo = Util.AddUiObj(tooltipGo, framePrefab, true);
		frameGo.name = framePrefab.name;
		Util.RegisterUIButtonMessage(frameGo);
		return frameGo;
	}

	/// <summary>
	/// Opens an item tooltip under parent for the item code.
	/// </summary>
	public static void SetTooltip(Transform parent, uint itemCode, int level, int heroId, string portrait, string leftBtn, string rightBtn, bool useOppositeSideAdditionalView, List<Polish> polishList)
	{
		ItemData.Item item = new ItemData.Item(itemCode, level);
		item._heroId = (uint)heroId;
		item.SetPolish(polishList);

		CommonTooltip tooltip = new CommonTooltip();
		tooltip.Init(parent.gameObject, Vector3.zero, useOppositeSideAdditionalView);
		tooltip.SetFrameItemInfo(new CommonItemInfo(), item, portrait, null, leftBtn, rightBtn);
	}

	public static int GetCommonPopupCount()
	{
		return _commonTooltipList.Count;
	}

	public static bool IsTooltip(GameObject go)
	{
		return _commonTooltipList.ContainsKey(go);
	}

	public static void TooltipRemove(string tooltipName)
	{
		List<GameObject> goList = new List<GameObject>(_commonTooltipList.Keys);
		for (int i = 0; i < goList.Count; i++)
		{
			if (goList[i].name == tooltipName)
				TooltipRemove(goList[i], true);
		}
	}

	/// <summary>
	/// With callCloseHandler false the tooltip's close handler is not told.
	/// </summary>
	public static void TooltipRemove(GameObject go, bool callCloseHandler)
	{
		if (!_commonTooltipList.ContainsKey(go))
			return;

		CommonTooltip tooltip = _commonTooltipList[go];
		if (!callCloseHandler)
			tooltip._onCloseHandler = null;
		tooltip.Uninit();
	}

	/// <summary>
	/// Closes every tooltip without telling their close handlers: the caller resets its own choice.
	/// </summary>
	public static void TooltipClear()
	{
		List<GameObject> goList = new List<GameObject>(_commonTooltipList.Keys);
		for (int i = 0; i < goList.Count; i++)
			TooltipRemove(goList[i], false);
	}
}
