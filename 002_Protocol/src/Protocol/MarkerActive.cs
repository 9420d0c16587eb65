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
			Common.RaiseIfSuccess (outputDoc, "marker_active_output", Pj1.GameEvent.MarkerActiveOutput);
		}
	}
}
