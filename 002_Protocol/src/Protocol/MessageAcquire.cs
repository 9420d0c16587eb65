namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the message prize claim call.
	/// </summary>
	public class MessageAcquire
	{
		public static XmlDocument MakeInput (int id)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode rootNode = Common.WriteInputHeader (inputDoc, "message_acquire_input", true, true);
			XmlElement node = inputDoc.CreateElement ("message_acquire");
			node.SetAttribute ("id", id.ToString ());
			rootNode.AppendChild (node);
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "message_acquire_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				ItemList.SetItemList (node["itemlist"]);
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MessageAcquireOutput, outputDoc);
			}
		}
	}
}
