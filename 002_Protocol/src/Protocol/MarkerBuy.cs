namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the marker purchase call.
	/// </summary>
	public class MarkerBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "marker_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MarkerBuyOutput, outputDoc);
		}
	}
}
