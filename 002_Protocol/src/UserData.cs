using System.Collections.Generic;

/// <summary>
/// The logged-in user: account, names, level, currencies, food and battle options. Derives from
/// GameData so that UserData.BtPlayMode is GameData.BtPlayMode.
/// </summary>
public class UserData : GameData
{
	public enum BtAutoMode
	{
		X1,
		FastPlay,
	}

	public string _account = string.Empty;
	public string _sha1pwd = string.Empty;
	public string _userNid = string.Empty;
	public string _userSid = string.Empty;
	public int _symbolIndex = -1;
	public int _level = 0;
	public int _gold = 0;
	public int _silver = 0;
	public int _food = 0;
	public int _foodMax = 0;
	public long _foodUpdateTime = 0;
	public int _foodUpdateInterval = 0;
	public BtPlayMode _btPlayMode = BtPlayMode.Manual;
	public BtAutoMode _btAutoMode = BtAutoMode.X1;
	public Dictionary<Cherry, uint> _cherryCntDict = new Dictionary<Cherry, uint>();

	public int ScochStone { get; set; }

	/// <summary>
	/// Server time minus device time, in seconds.
	/// </summary>
	public long TimeOffset { get; set; }

	public UserData()
	{
		foreach (Cherry cherry in System.Enum.GetValues(typeof(Cherry)))
		{
			_cherryCntDict[cherry] = 0;
		}
	}

	public void SetCherry(Cherry cherry, uint count)
	{
		_cherryCntDict[cherry] = count;
	}
}
