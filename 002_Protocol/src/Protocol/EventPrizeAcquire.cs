namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of an event prize claim. A prize taken before (already_acquired) is recorded as
	/// taken too, and both raise the event.
	/// </summary>
	public class EventPrizeAcquire
	{
		public static XmlDocument MakeInput (GameData.EventPrize_EventCode eventCode)
		{
			return Common.MakeInput ("event_prize_acquire", "event_id", ((int)eventCode).ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;
			string resultWord = Common.GetResult (outputDoc, "event_prize_acquire_output");
			if (resultWord == "success" || resultWord == "already_acquired")
			{
				Common.UpdateUserInfo (node["user"], false);
				GameData._eventPrize_EventCodeList.Add ((GameData.EventPrize_EventCode)Convert.ToInt32 (node["event_prize_acquire"].Attributes["event_id"].Value));
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.EventPrizeAcquireOutput, outputDoc);
			}
			else
			{
				Common.SetErrorPopup (resultWord);
			}
		}
	}
}
