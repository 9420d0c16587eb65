namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture sale call.
	/// </summary>
	public class HeropicSell
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "heropic2_sell_output", Pj1.GameEvent.HeropicSellOutput);
		}
	}
}
