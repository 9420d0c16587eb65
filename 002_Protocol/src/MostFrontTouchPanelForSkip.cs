using UnityEngine;

/// <summary>
/// A panel over everything that takes the touches while a scene is being skipped.
/// </summary>
public class MostFrontTouchPanelForSkip
{
	private static GameObject _pageGo = null;

	public static void Init()
	{
		_pageGo = Util.AddUiPage((int)Pj1.Layer.Thanos, "UiPage/UI_MostFrontTouchPanelForSkip", true, true, true, true);
		_pageGo.SetActive(false);
	}

	public static void Uninit()
	{
		if (_pageGo == null)
			return;

		Object.Destroy(_pageGo);
		_pageGo = null;
	}
}
