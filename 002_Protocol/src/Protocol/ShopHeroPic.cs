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
			if (Common.IsSuccess (outputDoc, "heropic2_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ShopHeroPicOutput, outputDoc);
		}
	}
}
