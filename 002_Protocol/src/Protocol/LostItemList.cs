namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the lost item list call.
	/// </summary>
	public class LostItemList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "lostitem_list_output", Pj1.GameEvent.LostItemListOutput);
		}
	}
}
