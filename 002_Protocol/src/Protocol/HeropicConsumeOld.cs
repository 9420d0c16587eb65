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
			if (Common.IsSuccess (outputDoc, "heropic_consume_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeropicConsumeOutput, outputDoc);
			}
		}
	}
}
