using System.Collections.Generic;

/// <summary>
/// The player's map clear history per episode (history index), as map_info gives it: for each map
/// of the episode in order, its MapStep.Class.
/// </summary>
public class MapInfo
{
	public const int HISTORY_THIRD = 3;

	public enum ThirdHistoryMap
	{
		Map3010,
		Map3020,
		Map3030,
		Map3040,
		Map3050,
		Map3060,
		Map3070,
		MAX,
	}

	public static Dictionary<int, List<int>> _historyMapStepDict = new Dictionary<int, List<int>>();
}
