using UnityEngine;

/// <summary>
/// The daily quest list; it shows only on the Thessia page, and hides again back in the camp.
/// </summary>
public class DailyQuestUi
{
	public enum DQUITYPE
	{
		CAMP,
		THESSIA,
	}

	private GameObject _pageGo;
	private UILabel _questLabel;

	public void Init()
	{
		_pageGo = Util.AddUiPage(20, "UiPage/UI_DailyQuest", true, true, true, true);
		_pageGo.SetActive(false);
		_questLabel = _pageGo.transform.Find("Anchor/Label_Quest").GetComponent<UILabel>();
	}

	public void Uninit()
	{
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public void Activate(DQUITYPE uiType)
	{
		_pageGo.SetActive(uiType == DQUITYPE.THESSIA);
		Pj1._dailyQuestMgr.SetQuestTextDirty();
	}

	public bool IsActive()
	{
		return _pageGo.activeSelf;
	}

	public void SetQuestText(string text)
	{
		_questLabel.text = text;
	}
}
