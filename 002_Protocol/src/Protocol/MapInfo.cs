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
			Common.RaiseIfSuccess (outputDoc, "map_info_output", Pj1.GameEvent.MapInfoOutput, "map_info", SetMapInfo);
		}

		/// <summary>
		/// The map_info node of a map info or map clear reply.
		/// </summary>
		public static void SetMapInfo (XmlNode mapInfoNode)
		{
			foreach (XmlNode h in mapInfoNode.SelectNodes ("history"))
			{
				List<int> steps = new List<int> ();
				foreach (XmlNode m in h.SelectNodes ("map"))
					steps.Add (Convert.ToInt32 (m.Attributes["step"].Value));
				global::MapInfo._historyMapStepDict[Convert.ToInt32 (h.Attributes["index"].Value)] = steps;
			}
		}
	}
}
