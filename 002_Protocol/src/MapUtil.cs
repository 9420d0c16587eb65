using System.Collections.Generic;

public class MapUtil
{
	/// <summary>
	/// True when each of the first mapCount maps of the history has reached at least mapStepClass.
	/// </summary>
	public static bool CheckClear(int history, int mapCount, int mapStepClass)
	{
		if (!MapInfo._historyMapStepDict.ContainsKey(history))
		{
			return false;
		}
		List<int> mapStepList = MapInfo._historyMapStepDict[history];
		if (mapStepList.Count < mapCount)
		{
			return false;
		}
		for (int i = 0; i < mapCount; ++i)
		{
			if (mapStepList[i] < mapStepClass)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The map that the history offers next: its first map not cleared, or the one after its last;
	/// map 1010 is history 1, map 0.
	/// </summary>
	public static int GetNextMapId(int history)
	{
		List<int> mapStepList = MapInfo._historyMapStepDict.ContainsKey(history) ? MapInfo._historyMapStepDict[history] : new List<int>();
		int mapIdx = mapStepList.IndexOf((int)MapStep.Class.NONE);
		return history * 1000 + ((mapIdx < 0 ? mapStepList.Count : mapIdx) + 1) * 10;
	}
}
