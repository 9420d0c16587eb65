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
			if (Common.IsSuccess (outputDoc, "pvp_battle_review_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpReplayOutput, outputDoc);
		}
	}
}
