namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the coupon use call.
	/// </summary>
	public class CouponUse
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "coupon_use_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				ItemList.SetItemList (node["itemlist"]);
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CouponUseOutput, outputDoc);
			}
		}
	}
}
