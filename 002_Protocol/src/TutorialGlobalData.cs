using System.Collections.Generic;

/// <summary>
/// Tutorial state shared with the pages. The page locks are open and nothing is pending until a
/// tutorial closes them.
/// </summary>
public class TutorialGlobalData
{
	public static int _outGame_Tutorial_Server_Step = 0;
	/// <summary>
	/// The client step the tutorial ends at; -1 when none is set.
	/// </summary>
	public static int _final_Tutorial_Client_Step = -1;
	/// <summary>
	/// A scene change the tutorial has asked for; -1 when none is pending.
	/// </summary>
	public static int _autoChangeEventScene = -1;

	public static bool _activeGradePage = true;
	public static bool _activeLevelPage = true;
	public static bool _activeShopPage = true;
	public static bool _activeStatsPage = true;
	public static bool _dungeonBackBtnDisable = false;

	public static uint _heroPageFirstHeroCode = 0;

	/// <summary>
	/// Emphasis effect keys by the name of the object they point at.
	/// </summary>
	public static Dictionary<string, int> _playEmphasisFx = new Dictionary<string, int>();
}
