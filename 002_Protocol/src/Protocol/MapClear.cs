namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the map clear call.
	/// </summary>
	public class MapClear
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "map_clear_output", Pj1.GameEvent.MapClearOutput, "map_info", MapInfo.SetMapInfo);
		}
	}
}
