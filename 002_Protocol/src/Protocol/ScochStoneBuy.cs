namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the scoch stone purchase call.
	/// </summary>
	public class ScochStoneBuy
	{
		public static XmlDocument MakeInput (int count)
		{
			return Common.MakeInput ("scoch_stone_buy", "count", count.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "scoch_stone_buy_output", Pj1.GameEvent.ScochStoneBuyOutput);
		}
	}
}
