namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the Thessia quest prize call.
	/// </summary>
	public class QuestThessiaPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "quest_thessia_prize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				ItemList.SetItemList (node["itemlist"]);
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestThessiaPrizeOutput, outputDoc);
			}
		}
	}
}
