namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the expedition end call.
	/// </summary>
	public class ExpeditionEnd
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "expedition_end_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ExpeditionEndOutput, outputDoc);
		}
	}
}
