namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the scoch stone purchase call.
	/// </summary>
	public class ScochStoneBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "scoch_stone_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ScochStoneBuyOutput, outputDoc);
		}
	}
}
