namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp match find call.
	/// </summary>
	public class PvpMatchfind
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_matchfind_output", Pj1.GameEvent.PvpMatchfindOutput);
		}
	}
}
