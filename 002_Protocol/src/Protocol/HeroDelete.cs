namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero release call. The page removes the hero and takes off its items
	/// itself; the reply's user node carries what the release gave.
	/// </summary>
	public class HeroDelete
	{
		public static XmlDocument MakeInput (string heroId)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "hero_delete_input", true, true);

			XmlElement hero_delete = command.AppendChild (inputDoc.CreateElement ("hero_delete")) as XmlElement;
			hero_delete.SetAttribute ("id", heroId);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "hero_delete_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroDeleteOutput, outputDoc);
		}
	}
}
