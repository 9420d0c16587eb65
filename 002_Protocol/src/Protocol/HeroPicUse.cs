namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture use call.
	/// </summary>
	public class HeroPicUse
	{
		public static XmlDocument MakeInput (string picId)
		{
			return Common.MakeInput ("heropic2_use", "pic_id", picId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "heropic2_use_output", Pj1.GameEvent.HeroPicUseOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
