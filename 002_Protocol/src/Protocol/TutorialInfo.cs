namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the tutorial info call. Listeners get the reply's root node and read
	/// tutorial's state from it.
	/// </summary>
	public class TutorialInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("tutorial_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "tutorial_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.TutorialInfoOutput, outputDoc.DocumentElement);
		}
	}
}
