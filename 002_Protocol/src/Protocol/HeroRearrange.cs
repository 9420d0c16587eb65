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
			Common.RaiseIfSuccess (outputDoc, "hero_rearrange_output", Pj1.GameEvent.UpdateHero, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
