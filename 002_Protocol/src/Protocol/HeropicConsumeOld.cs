// Not HeropicConsume.cs: the compiler takes file paths without case, and HeroPicConsume.cs is another class.
namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the old hero picture consume call.
	/// </summary>
	public class HeropicConsume
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "heropic_consume_output", Pj1.GameEvent.HeropicConsumeOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
