namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp ranking list call.
	/// </summary>
	public class PvpRankProtocol
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("pvp_ranking_list");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_ranking_list_output", Pj1.GameEvent.PvpRankInfoOutput);
		}
	}
}
