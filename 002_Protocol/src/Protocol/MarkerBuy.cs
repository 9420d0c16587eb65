namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the marker purchase call.
	/// </summary>
	public class MarkerBuy
	{
		public static XmlDocument MakeInput (int count)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "marker_buy_input", true, true);

			XmlElement marker_buy = command.AppendChild (inputDoc.CreateElement ("marker_buy")) as XmlElement;
			marker_buy.SetAttribute ("count", count.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "marker_buy_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MarkerBuyOutput, outputDoc);
		}
	}
}
