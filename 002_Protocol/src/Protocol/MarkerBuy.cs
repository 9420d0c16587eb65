namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the marker purchase call.
	/// </summary>
	public class MarkerBuy
	{
		public static XmlDocument MakeInput (int count)
		{
			return Common.MakeInput ("marker_buy", "count", count.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "marker_buy_output", Pj1.GameEvent.MarkerBuyOutput);
		}
	}
}
