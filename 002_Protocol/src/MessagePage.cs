/*
 * Builds the page from its prefab on layer 9 and keeps a hidden sample row to clone. Each Draw
 * destroys the old rows and makes one clone per cached message, naming each clone after its list
 * index. Bn_Acquire turns that name back into an index and requests message_acquire. The
 * MessageAcquireOutput reply deletes the acquired messages, redraws the list and opens the prize
 * popup. A MessageListOutput event only redraws.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The camp's message box: a row a message with its title (db_msg_title) and prize. Taking a
/// row's prize asks the server, drops the message and shows what came.
/// </summary>
public class MessagePage : BasePage
{
	private GameObject _pageGo;
	private GameObject _sample;
	private List<GameObject> _rowList = new List<GameObject>();

	public override string GetPageName()
	{
		return "MessagePage";
	}

	public override void Init()
	{
		base.Init();

		_pageGo = Util.AddUiPage(9, "UiPage/UI_MessagePage", true, true, true, true);
		_sample = _pageGo.transform.Find("Anchor/Sample").gameObject;
		// Only clones are shown. The sample stays inactive, and each clone is switched on as it is
		// made.
		_sample.SetActive(false);
		_pageGo.SetActive(false);
	}

	public override void Uninit()
	{
		base.Uninit();

		GameObject.Destroy(_pageGo);
		_pageGo = null;
		_rowList.Clear();
	}

	public override void Activate()
	{
		base.Activate();
		_pageGo.SetActive(true);
		Draw();
		// The cached list is drawn before CanRequestMsgList is called with this page's name, so
		// the page is never empty while that call runs.
		GameData._messageData.CanRequestMsgList(GetPageName());
	}

	public override void Deactivate()
	{
		base.Deactivate();

		_pageGo.SetActive(false);
	}

	private void Draw()
	{
		for (int i = 0; i < _rowList.Count; i++)
			GameObject.Destroy(_rowList[i]);
		_rowList.Clear();

		for (int i = 0; i < GameData._messageData.GetCount(); i++)
		{
			MessageNormal msg = GameData._messageData.GetMsg(i) as MessageNormal;
			GameObject row = Util.AddChild(_pageGo.transform.Find("Anchor/List").gameObject, _sample, true);
			// The index in the name is read back on click: "Message_3" gives index 3.
			row.name = "Message_" + i;
			row.SetActive(true);
			Util.RegisterUIButtonMessage(row);

			// The db_msg_title text is a format string, and the title's two params fill its {0}
			// and {1}.
			row.transform.Find("Label_Title").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_msg_title", msg.Title.Code.ToString()), msg.Title.Param1, msg.Title.Param2);
			row.transform.Find("Label_Prize").GetComponent<UILabel>().text = string.Format("{0} x{1:N0}", msg.Prize.Type, msg.Prize.GetParam(CommonPrize.ParamType.count));
			_rowList.Add(row);
		}
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.MessageListOutput:
			Draw();
			return true;

		case Pj1.GameEvent.MessageAcquireOutput:
			List<CommonPrize> prizeList = new List<CommonPrize>();
			foreach (XmlNode msgNode in (eventData as XmlDocument).DocumentElement.SelectNodes("message_acquire/message"))
			{
				MessageNormal msg = new MessageNormal();
				// Only the id is copied into the MessageNormal that is handed to Delete.
				msg.Id = Convert.ToInt32(msgNode.Attributes["id"].Value);
				GameData._messageData.Delete(msg);
				prizeList.Add(new CommonPrize(msgNode["prize"]));
			}
			// The redraw after the deletions renumbers the row names, so the indexes match the
			// shortened list.
			Draw();
			// The popup type comes from the first prize only, even when several messages were
			// acquired.
			Pj1._popupPrizeAcquire.SetPopupType(prizeList[0].Type);
			Pj1._popupPrizeAcquire.Active(prizeList, null);
			return true;
		}
		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;

		switch (uiObj.name)
		{
		case "Bn_Close":
			SetNextPage("CampMainPage");
			break;

		case "Bn_Acquire":
			// The parent is the row, so its name without the "Message_" prefix is the list index;
			// "Message_12" gives 12.
			int index = Convert.ToInt32(uiObj.transform.parent.name.Substring("Message_".Length));
			Pj1.RequestWww("message_acquire", Protocol.MessageAcquire.MakeInput(GameData._messageData.GetMsg(index).Id), true);
			break;
		}
	}
}
