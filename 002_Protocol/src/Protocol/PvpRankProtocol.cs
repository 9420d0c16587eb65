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
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "pvp_ranking_list_input", true, true);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_ranking_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpRankInfoOutput, outputDoc);
		}
	}
}
