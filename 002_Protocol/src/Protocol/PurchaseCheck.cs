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
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "purchase_check_input", true, true);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "purchase_check_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PurchaseCheckOutput, outputDoc);
		}
	}
}
