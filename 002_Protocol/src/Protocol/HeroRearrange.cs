namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero rearrange call.
	/// </summary>
	public class HeroRearrange
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "hero_rearrange_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.UpdateHero, outputDoc);
			}
		}
	}
}
