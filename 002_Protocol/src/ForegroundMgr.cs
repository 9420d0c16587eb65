/// <summary>
/// Back in the foreground, asks the server again for what may have changed meanwhile: the event
/// bonuses and notices.
/// </summary>
public class ForegroundMgr
{
	public static readonly ForegroundMgr Instance = new ForegroundMgr();

	/// <summary>
	/// Only for a logged-in user.
	/// </summary>
	public void RequestEventInfo()
	{
		if (GameData._userData == null || GameData._userData._userNid.Length == 0)
		{
			return;
		}
		Pj1.RequestWww("event_bonus_info", Protocol.EventInfo.MakeInput(), false);
		Pj1.RequestWww("event_notice_info", Protocol.EventNoticeInfo.MakeInput(), false);
	}
}
