namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the dispatch list call. SetSlotList applies the dispatch_list node that every
	/// dispatch reply carries.
	/// </summary>
	public class DispatchList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dispatch_list_output", Pj1.GameEvent.DispatchListOutput, "dispatch_list", SetSlotList);
		}

		/// <summary>
		/// The running dispatches are replaced: one slot node (complete_time) each.
		/// </summary>
		public static void SetSlotList (XmlNode dispatchListNode)
		{
			if (dispatchListNode == null) return;

			GameData._dispatchData._slotList.Clear ();
			foreach (XmlNode n in dispatchListNode.SelectNodes ("slot"))
			{
				DispatchData.Slot slot = new DispatchData.Slot ();
				slot._completeTime = Convert.ToInt64 (n.Attributes["complete_time"].Value);
				GameData._dispatchData._slotList.Add (slot);
			}
		}
	}
}
