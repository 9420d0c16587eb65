using UnityEngine;

/// <summary>
/// The common message box. Its text is row TextIndex of db_popupString, formatted with the given
/// arguments. A box with a result handler shows two buttons (Button01 cancel on the left, Button02
/// confirm on the right), one without shows only Button01, confirm; the handler gets the button
/// clicked and the two custom data values.
/// </summary>
public class BasicMsgBox
{
	public enum Button
	{
		Button01,
		Button02,
		LeftButtonOrOk = Button01,
	}

	public enum Icon
	{
		None,
		Gold,
	}

	public enum Type
	{
		Basic,
	}

	/// <summary>
	/// Help pages; the name is the row key in db_help.
	/// </summary>
	public enum Page
	{
		창고,
		친구,
		영웅장비,
		영웅정보,
		테시아,
	}

	public static class TextIndex
	{
		public const int AMBIGUOUS_USERNAME_REQUEST = 82;
	}

	public delegate void ResultHandler(Button button, object customData01, object customData02);

	public int _msgIndex = -1;

	private GameObject _pageGo;
	private ResultHandler _resultHandler;
	private object _customData01;
	private object _customData02;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_Popup_BasicMsgBox", true, true, true, true);
		Util.SetLayerAsLayerIdx(_pageGo.transform, (int)Pj1.Layer.Popup);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public bool IsActive()
	{
		return _pageGo.activeSelf;
	}

	public void Activate(ResultHandler resultHandler, int textIndex, string[] args = null, object customData01 = null, object customData02 = null,
	                     Icon icon = Icon.None, string iconValue = null, Type type = Type.Basic, string extraMsg = null)
	{
		string msg = TableData.GetStr("db_popupString", textIndex.ToString(), "text").Replace("\\n", "\n");
		if (args != null)
			msg = string.Format(msg, args);
		if (extraMsg != null)
			msg = msg + "\n" + extraMsg;

		_msgIndex = textIndex;
		Show(msg, resultHandler != null, resultHandler, customData01, customData02);

		Transform iconTr = _pageGo.transform.Find("Anchor/Icon");
		iconTr.gameObject.SetActive(icon != Icon.None);
		if (icon == Icon.Gold)
		{
			iconTr.GetComponent<UISprite>().spriteName = "icon_goldcoin";
			iconTr.Find("Label_Value").GetComponent<UILabel>().text = iconValue;
		}
	}

	/// <summary>
	/// Shows the page's help text from db_help with one button.
	/// </summary>
	public void AtiveHelp(Page page)
	{
		_msgIndex = -1;
		Show(TableData.GetStr("db_help", page.ToString(), "text").Replace("\\n", "\n"), false, null, null, null);
		_pageGo.transform.Find("Anchor/Icon").gameObject.SetActive(false);
	}

	private void Show(string msg, bool twoButtons, ResultHandler resultHandler, object customData01, object customData02)
	{
		_resultHandler = resultHandler;
		_customData01 = customData01;
		_customData02 = customData02;

		_pageGo.transform.Find("Anchor/Label_Msg").GetComponent<UILabel>().text = msg;
		_pageGo.transform.Find("Anchor/Button01/Label").GetComponent<UILabel>().text = twoButtons ? TextMacro.TextUI.Text_취소 : TextMacro.TextUI.Text_확인;
		_pageGo.transform.Find("Anchor/Button02/Label").GetComponent<UILabel>().text = TextMacro.TextUI.Text_확인;
		_pageGo.transform.Find("Anchor/Button02").gameObject.SetActive(twoButtons);
		_pageGo.SetActive(true);
	}

	public void Deactivate()
	{
		_pageGo.SetActive(false);
		_resultHandler = null;
	}

	/// <summary>
	/// The box closes before the handler runs, so the handler may open it again.
	/// </summary>
	private void OnClick(GameObject uiObj)
	{
		if (!IsActive() || uiObj.transform.parent != _pageGo.transform.Find("Anchor"))
			return;

		Button button;
		if (uiObj.name == "Button01")
			button = Button.Button01;
		else if (uiObj.name == "Button02")
			button = Button.Button02;
		else
			return;

		ResultHandler resultHandler = _resultHandler;
		object customData01 = _customData01;
		object customData02 = _customData02;
		Deactivate();

		if (resultHandler != null)
			resultHandler(button, customData01, customData02);
	}
}
