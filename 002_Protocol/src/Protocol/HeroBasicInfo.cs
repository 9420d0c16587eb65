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
			if (Common.IsSuccess (outputDoc, "hero_basic_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroBasicInfoOutput, outputDoc);
		}
	}
}
