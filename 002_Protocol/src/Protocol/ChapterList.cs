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
			Common.RaiseIfSuccess (outputDoc, "chapter_list_output", Pj1.GameEvent.ChapterListOutput);
		}
	}
}
