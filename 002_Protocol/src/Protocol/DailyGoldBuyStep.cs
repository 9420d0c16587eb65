namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the three steps of a daily gold supply purchase: step 1 opens the purchase, step 2 hands the
	/// store's receipt over, step 3 closes it (the user node carries the new gold).
	/// </summary>
	public class DailyGoldBuyStep
	{
		public static void ProcessOutput_Step1 (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "daily_gold_buy_step1_output", Pj1.GameEvent.DailyGoldBuyStep1Output);
		}

		public static void ProcessOutput_Step2 (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "daily_gold_buy_step2_output", Pj1.GameEvent.DailyGoldBuyStep2Output);
		}

		public static void ProcessOutput_Step3 (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "daily_gold_buy_step3_output", Pj1.GameEvent.DailyGoldBuyStep3Output);
		}
	}
}
