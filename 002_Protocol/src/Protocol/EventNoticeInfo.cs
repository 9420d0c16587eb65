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
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "event_notice_info_input", true, true);
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "event_notice_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.EventNoticeInfoOutput, outputDoc);
		}
	}
}
