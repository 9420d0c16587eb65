namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the silver purchase call.
	/// </summary>
	public class SilverBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "silver_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.SilverBuyOutput, outputDoc);
		}
	}
}
