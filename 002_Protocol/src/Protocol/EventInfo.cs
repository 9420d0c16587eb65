namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the bonus event info call. It replaces the local time events with the reply.
	/// </summary>
	public class EventInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("event_bonus_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "event_bonus_info_output"))
			{
				GameData._eventData.Clear ();
				foreach (XmlNode n in outputDoc.DocumentElement.SelectNodes ("event_bonus_info/event"))
				{
					EventData.Event e = new EventData.Event ();
					e.silver_rate = Convert.ToInt32 (n.Attributes["silver_rate"].Value);
					e.exp_rate = Convert.ToInt32 (n.Attributes["exp_rate"].Value);
					e.start_time = Convert.ToInt64 (n.Attributes["start_time"].Value);
					e.end_time = Convert.ToInt64 (n.Attributes["end_time"].Value);
					GameData._eventData.Add (e);
				}

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.EventInfoOutput, outputDoc);
			}
		}
	}
}
