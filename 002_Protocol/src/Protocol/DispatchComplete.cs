/*
 * On a successful dispatch completion reply, the running dispatch slots and the hero list are
 * replaced from the reply before listeners get the event.
 */
namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the dispatch completion call.
	/// </summary>
	public class DispatchComplete
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "dispatch_complete_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				DispatchList.SetSlotList (node["dispatch_list"]);
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DispatchCompleteOutput, outputDoc);
			}
		}
	}
}
