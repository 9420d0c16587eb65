namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the three steps of a limited sale package purchase: step 1 opens the purchase, step 2 hands the
	/// store's receipt over, step 3 closes it and counts the purchase.
	/// </summary>
	public class LimitedSaleBuyStep
	{
		public static void ProcessOutput_Step1 (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "limited_sale_buy_step1_output", Pj1.GameEvent.LimitedSaleBuyStep1Output);
		}

		public static void ProcessOutput_Step2 (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "limited_sale_buy_step2_output", Pj1.GameEvent.LimitedSaleBuyStep2Output);
		}

		public static void ProcessOutput_Step3 (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "limited_sale_buy_step3_output"))
			{
				GameData._limitedSaleData.CurPurchaseCount = Convert.ToInt32 (outputDoc.DocumentElement["limited_sale_buy"].Attributes["cur_purchase_count"].Value);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.LimitedSaleBuyStep3Output, outputDoc);
			}
		}
	}
}
