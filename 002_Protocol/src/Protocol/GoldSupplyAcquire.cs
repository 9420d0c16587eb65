namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily gold supply claim call.
	/// </summary>
	public class GoldSupplyAcquire
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "daily_gold_acquire_output", Pj1.GameEvent.GoldSupplyAcquireOutput);
		}
	}
}
