namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture use call.
	/// </summary>
	public class HeroPicUse
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "heropic2_use_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroPicUseOutput, outputDoc);
			}
		}
	}
}
