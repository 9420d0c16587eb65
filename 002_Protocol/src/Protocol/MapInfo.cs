namespace Protocol
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	/// <summary>
	/// Client side of the map info call: the clear step of each map, per history (episode).
	/// </summary>
	public class MapInfo
	{
		public static void Request ()
		{
			Pj1.RequestWww ("map_info", Common.MakeInput ("map_info"), true);
		}

		/// <summary>
		/// map_info holds one history node (index) each, with one map node (step) per map in order.
		/// </summary>
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "map_info_output"))
			{
				foreach (XmlNode h in outputDoc.DocumentElement.SelectNodes ("map_info/history"))
				{
					List<int> steps = new List<int> ();
					foreach (XmlNode m in h.SelectNodes ("map"))
						steps.Add (Convert.ToInt32 (m.Attributes["step"].Value));
					global::MapInfo._historyMapStepDict[Convert.ToInt32 (h.Attributes["index"].Value)] = steps;
				}

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MapInfoOutput, outputDoc);
			}
		}
	}
}
