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
}
