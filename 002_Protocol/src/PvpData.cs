/// <summary>
/// Holds static PvP state for the whole client: limits as constants, and scores, counts, timers,
/// ranking strings and prices as public static fields with no logic. Only _curTicket has a setter
/// with behavior. Each assignment stores the value in the private curTicket and calls
/// UpdateCashFx("Input_BattleP") on CommonUi._topUiOfCampPage, so that UI object must exist
/// whenever the ticket count is set through the property. Values persist until reassigned.
/// </summary>
public class PvpData {
	public const int kMaxLifeCount = 5;
	public const int kMaxPrizeCount = 3;
	public const int kMaxWinStreak = 7;
	public const int kMaxTodayTryCount = 7;

	public static int _curTicket {
		get { return curTicket; }
		set {
			curTicket = value;
			CommonUi._topUiOfCampPage.UpdateCashFx("Input_BattleP");
		}
	}

	public static bool _pvpInfoReceived = false;

	public static int _curScore = 0;
	public static int _highScore = 0;
	public static int _winCount = 0;
	public static int _loseCount = 0;
	public static int _revengeCount = 0;

	public static int _remainedLifeCount = 0;
	public static int _remainedPrizeCount = 0;
	public static int _remainedGiveupCount = 0;

	public static float _refreshTargetTime = 0;

	public static int _curWinStreak = 0;
	public static int _highWinStreak = 0;

	public static int _revengeGold = 0;
	public static int _lifeRestoreGold = 0;

	public static int _today_try_count = 0;
	public static int _today_win_streak = 0;

	public static string _todayWin = string.Empty;
	public static string _todayLose = string.Empty;

	public static string _grade = string.Empty;
	public static string _rank = string.Empty;
	public static string _score = string.Empty;
	public static string _win = string.Empty;
	public static string _lose = string.Empty;

	public static string _last_week = string.Empty;
	public static string _this_week = string.Empty;
	public static string _today = string.Empty;

	public static int _lastWeekPrize_ItemCode = 0;
	public static int _lastWeekPrize_ItemPrice = 0;

	public static int _curRank = 0;
	public static int _curPercent = 0;
	public static int _lastRank = 0;

	public static int _prizeAcquired = 0;

	public static int _maxTicket = 0;
	static int curTicket = 0;

	public static double _nextSeason = 0.0f;

	public static double _lastUpdate = 0;
	public static float _interval = 0;
}
