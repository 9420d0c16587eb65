namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture consume call.
	/// </summary>
	public class HeroPicConsume
	{
		public static XmlDocument MakeInput (uint heroId, string picId)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "heropic2_consume_input", true, true);

			XmlElement heropic2_consume = command.AppendChild (inputDoc.CreateElement ("heropic2_consume")) as XmlElement;
			heropic2_consume.SetAttribute ("hero_id", heroId.ToString ());
			heropic2_consume.SetAttribute ("pic_id", picId);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "heropic2_consume_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroPicConsumeOutput, outputDoc);
			}
		}
	}
}
