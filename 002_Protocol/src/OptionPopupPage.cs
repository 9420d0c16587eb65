using UnityEngine;

/// <summary>
/// The option popup, opened by any Bn_Option button and closed by its Bn_OptionClose.
/// </summary>
public class OptionPopupPage
{
	private GameObject _pageGo = null;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_OptionPopup", true, true, true, true);
		Util.SetLayerAsLayerIdx(_pageGo.transform, (int)Pj1.Layer.Popup);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void Uninit()
	{
		if (_pageGo == null)
			return;

		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	/// <summary>
	/// The popup is closed while the stage changes under it.
	/// </summary>
	public void Update()
	{
		if (_pageGo != null && _pageGo.activeSelf && Pj1._gameMgr._stageMgr != null && Pj1._gameMgr._stageMgr.IsChange())
			_pageGo.SetActive(false);
	}

	private void OnClick(GameObject uiObj)
	{
		switch (uiObj.name)
		{
		case "Bn_Option": _pageGo.SetActive(true); break;
		case "Bn_OptionClose": _pageGo.SetActive(false); break;
		}
	}
}
