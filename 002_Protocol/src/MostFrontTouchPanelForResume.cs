using UnityEngine;

/// <summary>
/// A panel over everything that is put up when the app is paused in a dungeon or battle; play goes
/// on after the player touches it.
/// </summary>
public class MostFrontTouchPanelForResume
{
	private static GameObject _pageGo = null;

	public static void Init()
	{
		_pageGo = Util.AddUiPage((int)Pj1.Layer.Thanos, "UiPage/UI_MostFrontTouchPanelForResume", true, true, true, true);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(typeof(MostFrontTouchPanelForResume), OnClick);
	}

	public static void Uninit()
	{
		if (_pageGo == null)
			return;

		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(typeof(MostFrontTouchPanelForResume));
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public static void On()
	{
		if (_pageGo == null)
			return;

		_pageGo.SetActive(true);
		Util.SetPlayTimeScale(0.0f);
	}

	private static void OnClick(GameObject uiObj)
	{
		if (!_pageGo.activeSelf || uiObj.name != "Bn_TouchResume")
			return;

		_pageGo.SetActive(false);
		Util.RestorePlayTimeScale();
	}
}
