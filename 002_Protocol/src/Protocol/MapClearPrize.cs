namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the map clear prize call.
	/// </summary>
	public class MapClearPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaisePrizeIfSuccess (outputDoc, "map_clear_prize_output", Pj1.GameEvent.MapClearPrizeOutput);
		}
	}
}
