namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the marker activation call.
	/// </summary>
	public class MarkerActive
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "marker_active_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MarkerActiveOutput, outputDoc);
		}
	}
}
