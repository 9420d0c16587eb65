namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item gamble list call.
	/// </summary>
	public class ItemGambleList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_gamble_list_output", Pj1.GameEvent.ItemGambleListOutput);
		}
	}
}
