namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture purchase call.
	/// </summary>
	public class ShopHeroPic
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "heropic2_buy_output", Pj1.GameEvent.ShopHeroPicOutput);
		}
	}
}
