namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item melt (extraction) call.
	/// </summary>
	public class ItemMelt
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_melt_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemSell.RemoveItems (node["item_melt"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemExtractOutput, outputDoc);
			}
		}
	}
}
