namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item polish call.
	/// </summary>
	public class ItemPolish
	{
		public static XmlDocument MakeInput (uint itemId)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "item_polish_input", true, true);

			XmlElement item_polish = command.AppendChild (inputDoc.CreateElement ("item_polish")) as XmlElement;
			item_polish.SetAttribute ("id", itemId.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_polish_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemPolishOutput, outputDoc);
			}
		}
	}
}
