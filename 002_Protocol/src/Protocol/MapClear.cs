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
			if (Common.IsSuccess (outputDoc, "map_clear_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MapClearOutput, outputDoc);
		}
	}
}
