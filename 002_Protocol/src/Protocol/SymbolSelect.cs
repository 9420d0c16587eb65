namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	/// <summary>
	/// Client side of the emblem choice. It has no event of its own: on success the intro moves on
	/// to the camp.
	/// </summary>
	public class SymbolSelect
	{
		public static XmlDocument MakeInput (int symbolIndex)
		{
			return Common.MakeInput ("symbol_select", "index", symbolIndex.ToString ());
		}

		public static void ProcessOutput (GameObject gameMgrGo, XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "symbol_select_output"))
			{
				IntroStage introStage = Pj1._gameMgr._stageMgr._curStage as IntroStage;
				introStage.SetPage (IntroStage.Page.Camp);
			}
		}
	}
}
