namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero basic info call. Listeners read the hero from the reply.
	/// </summary>
	public class HeroBasicInfo
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "hero_basic_info_output", Pj1.GameEvent.HeroBasicInfoOutput);
		}
	}
}
