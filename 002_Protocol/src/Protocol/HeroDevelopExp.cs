namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero development experience call.
	/// </summary>
	public class HeroDevelopExp
	{
		public static XmlDocument MakeInput (uint heroId, GameData.Cherry cherry)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "hero_develop_exp_input", true, true);

			XmlElement hero_develop_exp = command.AppendChild (inputDoc.CreateElement ("hero_develop_exp")) as XmlElement;
			hero_develop_exp.SetAttribute ("id", heroId.ToString ());
			hero_develop_exp.SetAttribute ("cherry", cherry.ToString ().ToLower ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "hero_develop_exp_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroDevelopExpOutput, outputDoc);
			}
		}
	}
}
