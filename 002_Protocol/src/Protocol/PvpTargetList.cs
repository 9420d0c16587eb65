namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle target list call.
	/// </summary>
	public class PvpTargetList
	{
		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "pvp_battle_target_list_input", true, true);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_battle_target_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpTargetListOutput, outputDoc);
		}
	}
}
