namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the chapter list call.
	/// </summary>
	public class ChapterList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "chapter_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ChapterListOutput, outputDoc);
		}
	}
}
