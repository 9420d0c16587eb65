namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the camp initialize call: the user, heroes, teams, running dispatches, food
	/// buy timer and limited sale that the camp starts from.
	/// </summary>
	public class CampInitialize
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("camp_initialize");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "camp_initialize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				TeamEdit.SetTeamList (node["teams"]);
				DispatchList.SetSlotList (node["dispatch_list"]);
				FoodBuy.SetFoodBuyTime (node.SelectSingleNode ("user/food_buy"));
				if (node["limited_sale"] != null) GameData._limitedSaleData.SetData (node["limited_sale"]);

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CampInitializeOutput, outputDoc);
			}
		}
	}
}
