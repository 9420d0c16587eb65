namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the server time call. The reply sets the offset of the server clock to the
	/// device clock that Util's time functions add.
	/// </summary>
	public class ServerTimeInfo
	{
		public static void Request ()
		{
			Pj1.RequestWww ("server_time_info", Common.MakeInput ("server_time_info"), true);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "server_time_info_output"))
			{
				long serverTime = Convert.ToInt64 (outputDoc.DocumentElement["server_time_info"].Attributes["time"].Value);
				GameData._userData.TimeOffset = serverTime - Util.GetUnixTimestampUtcNow (false);

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ServerTimeInfoOutput, outputDoc);
			}
		}
	}
}
