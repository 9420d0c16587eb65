using System.Xml;
using UnityEngine;

/// <summary>
/// The banner that scrolls the server's notices. A reply's &lt;notices&gt; node holds them as
/// &lt;notice id="1" note="text"/&gt;; the banner shows while there is at least one.
/// </summary>
public class NotificationPage
{
	private GameObject _pageGo;
	private Notice _notice;

	public void Init()
	{
		_pageGo = Util.AddUiPage(20, "UiPage/UI_NotificationPage", true, true, true, true);
		_pageGo.SetActive(true);

		Transform panelTr = _pageGo.transform.Find("Anchor/Panel");
		_notice = new Notice();
		_notice.Init(panelTr.Find("Label_Notice").gameObject, panelTr.GetComponent<UIPanel>().clipRange, _notice.OnTweenFinish);
		_notice.Deactive();
	}

	public void SetNoticeData(XmlNode noticesNode)
	{
		NotificationData noticeData = new NotificationData();
		foreach (XmlNode noticeNode in noticesNode.SelectNodes("notice"))
			noticeData.AddNotice(new NotificationData.Notice(noticeNode.Attributes["id"].Value, noticeNode.Attributes["note"].Value));

		GameData._notificationData.UpdateData(noticeData);
	}

	public void Update()
	{
		if (_notice == null)
			return;

		if (GameData._notificationData.Count > 0 && !_notice.IsActive())
		{
			_notice.Draw(0);
			_notice.Active();
		}
		else if (GameData._notificationData.Count == 0 && _notice.IsActive())
		{
			_notice.Deactive();
		}
	}
}
