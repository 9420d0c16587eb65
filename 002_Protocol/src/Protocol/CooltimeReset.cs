namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the cool time reset call; its reply comes typed cooltime_reset or
	/// cooltime_reset_output.
	/// </summary>
	public class CooltimeReset
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			string type = outputDoc.DocumentElement.Attributes.GetNamedItem ("type").Value;
			Common.RaiseIfSuccess (outputDoc, type == "cooltime_reset" ? type : "cooltime_reset_output", Pj1.GameEvent.CooltimeResetOutput);
		}
	}
}
