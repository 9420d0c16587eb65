using UnityEngine;

/// <summary>
/// The tip bubble of the tutorial; it shows while a tutorial runs, with the current step's tip
/// from db_text_ui ("tutorial_tip_" and the step).
/// </summary>
public class TutorialTipViewUi
{
	private GameObject _pageGo = null;

	public void Init()
	{
		_pageGo = Util.AddUiPage(22, "UiPage/UI_TutorialTipView", true, true, true, true);
		_pageGo.SetActive(false);
	}

	public void Uninit()
	{
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public void Update()
	{
		bool show = Pj1._tutorialMgr != null;
		if (_pageGo.activeSelf != show)
			_pageGo.SetActive(show);

		if (show)
			_pageGo.transform.Find("Anchor/Label_Tip").GetComponent<UILabel>().text = TableData.GetStr("db_text_ui", "tutorial_tip_" + TutorialGlobalData._outGame_Tutorial_Server_Step, "text");
	}
}
