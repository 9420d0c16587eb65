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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "event_prize_acquire_input", true, true);

			XmlElement event_prize_acquire = command.AppendChild (inputDoc.CreateElement ("event_prize_acquire")) as XmlElement;
			event_prize_acquire.SetAttribute ("event_id", ((int)eventCode).ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;

			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "event_prize_acquire_output", string.Empty);

			string resultWord = node["result"].FirstChild.Value;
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
