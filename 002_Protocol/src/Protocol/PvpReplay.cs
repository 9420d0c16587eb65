namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle replay call.
	/// </summary>
	public class PvpReplay
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_review_output", Pj1.GameEvent.PvpReplayOutput);
		}
	}
}
