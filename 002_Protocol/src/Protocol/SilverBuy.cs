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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "silver_buy_input", true, true);

			XmlElement silver_buy = command.AppendChild (inputDoc.CreateElement ("silver_buy")) as XmlElement;
			silver_buy.SetAttribute ("gold", gold.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "silver_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.SilverBuyOutput, outputDoc);
		}
	}
}
