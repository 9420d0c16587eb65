namespace Protocol
{
	using System;
	using System.Xml;
	using System.Globalization;

	/// <summary>
	/// Client side of the pvp info call. SetPvpInfo applies the pvp_info node that the pvp replies
	/// carry.
	/// </summary>
	public class PvpInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("pvp_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_info_output", Pj1.GameEvent.PvpInfoOutput, "pvp_info", SetPvpInfo);
		}

		/// <summary>
		/// Attributes: ticket, max_ticket, interval, last_update, next_season, rank, score; a missing
		/// one keeps its value.
		/// </summary>
		public static void SetPvpInfo (XmlNode pvpInfoNode)
		{
			if (pvpInfoNode == null) return;

			foreach (XmlAttribute a in pvpInfoNode.Attributes)
			{
				switch (a.Name)
				{
				case "ticket":		PvpData._curTicket = Convert.ToInt32 (a.Value); break;
				case "max_ticket":	PvpData._maxTicket = Convert.ToInt32 (a.Value); break;
				case "interval":	PvpData._interval = Convert.ToSingle (a.Value, CultureInfo.InvariantCulture); break;
				case "last_update":	PvpData._lastUpdate = Convert.ToDouble (a.Value, CultureInfo.InvariantCulture); break;
				case "next_season":	PvpData._nextSeason = Convert.ToDouble (a.Value, CultureInfo.InvariantCulture); break;
				case "rank":		PvpData._curRank = Convert.ToInt32 (a.Value); break;
				case "score":		PvpData._curScore = Convert.ToInt32 (a.Value); break;
				}
			}
			PvpData._pvpInfoReceived = true;
		}
	}
}
