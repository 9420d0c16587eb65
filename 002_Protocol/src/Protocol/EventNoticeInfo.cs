namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the event notice info call. The notices node that any reply may carry is
	/// taken by the notification page already.
	/// </summary>
	public class EventNoticeInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("event_notice_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "event_notice_info_output", Pj1.GameEvent.EventNoticeInfoOutput);
		}
	}
}
