namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the silver purchase call.
	/// </summary>
	public class SilverBuy
	{
		public static XmlDocument MakeInput (int gold)
		{
			return Common.MakeInput ("silver_buy", "gold", gold.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "silver_buy_output", Pj1.GameEvent.SilverBuyOutput);
		}
	}
}
