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
			Common.RaisePrizeIfSuccess (outputDoc, "coupon_use_output", Pj1.GameEvent.CouponUseOutput);
		}
	}
}
