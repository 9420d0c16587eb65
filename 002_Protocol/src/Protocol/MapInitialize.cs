namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the map initialize call. The reply is kept as map init data.
	/// </summary>
	public class MapInitialize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "map_initialize_output"))
			{
				GameData._dungeonData._mapInitXmlData = outputDoc;
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MapInitializeOutput, outputDoc);
			}
		}
	}
}
