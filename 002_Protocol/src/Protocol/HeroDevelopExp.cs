/*
 * Sends a development experience call for one hero, and hands the reply to Common.RaiseIfSuccess
 * with HeroDevelopExpOutput and HeroUpdate.SetHeroList for its herolist node.
 */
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
			// The cherry goes as its enum member name in lower case.
			return Common.MakeInput ("hero_develop_exp", "id", heroId.ToString (), "cherry", cherry.ToString ().ToLower ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "hero_develop_exp_output", Pj1.GameEvent.HeroDevelopExpOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
