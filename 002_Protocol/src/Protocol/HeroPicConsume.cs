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
			return Common.MakeInput ("heropic2_consume", "hero_id", heroId.ToString (), "pic_id", picId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "heropic2_consume_output", Pj1.GameEvent.HeroPicConsumeOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
