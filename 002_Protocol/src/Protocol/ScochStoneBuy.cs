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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "scoch_stone_buy_input", true, true);

			XmlElement scoch_stone_buy = command.AppendChild (inputDoc.CreateElement ("scoch_stone_buy")) as XmlElement;
			scoch_stone_buy.SetAttribute ("count", count.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "scoch_stone_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ScochStoneBuyOutput, outputDoc);
		}
	}
}
