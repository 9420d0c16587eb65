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
			return Common.MakeInput ("pvp_battle_target_list");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_target_list_output", Pj1.GameEvent.PvpTargetListOutput);
		}
	}
}
