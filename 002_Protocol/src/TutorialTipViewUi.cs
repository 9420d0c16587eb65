using UnityEngine;

/// <summary>
/// The tip bubble of the tutorial; it shows while a tutorial runs, with the current step's tip
/// from db_text_ui ("tutorial_tip_" and the step).
/// </summary>
public class TutorialTipViewUi
{
	private GameObject _pageGo = null;
	private UILabel _tipLabel = null;
	// The step whose tip the label shows; null while the page is hidden, so showing it again
	// always writes the tip.
	private int? _shownStep = null;

	public void Init()
	{
		_pageGo = Util.AddUiPage(22, "UiPage/UI_TutorialTipView", true, true, true, true);
		_pageGo.SetActive(false);
		_tipLabel = _pageGo.transform.Find("Anchor/Label_Tip").GetComponent<UILabel>();
		_shownStep = null;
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

		if (!show)
		{
			_shownStep = null;
			return;
		}

		int step = TutorialGlobalData._outGame_Tutorial_Server_Step;
		if (_shownStep != step)
		{
			_tipLabel.text = TableData.GetStr("db_text_ui", "tutorial_tip_" + step, "text");
			_shownStep = step;
		}
	}
}
