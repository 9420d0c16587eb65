namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pending purchase check. Listeners read purchase_check's product_id (empty
	/// when the server holds no unfinished purchase).
	/// </summary>
	public class PurchaseCheck
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("purchase_check");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "purchase_check_output", Pj1.GameEvent.PurchaseCheckOutput);
		}
	}
}
