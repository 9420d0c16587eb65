namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the secure type report call.
	/// </summary>
	public class SecureTypeReport
	{
		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "secure_type_report_input", false, true);
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "secure_type_report_output", Pj1.GameEvent.SecureTypeReportOutput);
		}
	}
}
