using System.Globalization;
using UnityEngine;

/// <summary>
/// Options kept with PlayerPrefs: login data, and per-user options under keys that start with the
/// user's nid.
/// </summary>
public class OptionConfig
{
	public enum LanguageTextCodeStringIdx
	{
		ko,
		zh_cn,
		zh_tw,
		en,
		ja_jp,
	}

	public static readonly string[] kLanguageTextCodeString = { "ko", "zh_cn", "zh_tw", "en", "ja_jp" };

	/// <summary>
	/// Null when nothing is stored under the key.
	/// </summary>
	public static string LoadStr(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	public static void SaveStr(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads the logged-in user's battle options into GameData._userData.
	/// </summary>
	public static void LoadUserData()
	{
		GameData._userData._btPlayMode = (GameData.BtPlayMode)PlayerPrefs.GetInt(UserKey("BtPlayMode"), (int)GameData.BtPlayMode.Manual);
		GameData._userData._btAutoMode = (UserData.BtAutoMode)PlayerPrefs.GetInt(UserKey("BtAutoMode"), (int)UserData.BtAutoMode.X1);
	}

	public static void SetBattlePlay(int playMode, int autoMode)
	{
		PlayerPrefs.SetInt(UserKey("BtPlayMode"), playMode);
		PlayerPrefs.SetInt(UserKey("BtAutoMode"), autoMode);
		PlayerPrefs.Save();
	}

	public static void SetCbtSurvey(bool done)
	{
		PlayerPrefs.SetInt(UserKey("CbtSurvey"), done ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool GetRejectionLimitedSale()
	{
		return PlayerPrefs.GetInt(UserKey("RejectionLimitedSale"), 0) == 1;
	}

	public static void SetRejectionLimitedSale(bool rejection)
	{
		PlayerPrefs.SetInt(UserKey("RejectionLimitedSale"), rejection ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The country code of the server region: the stored one, else the device's region.
	/// </summary>
	public static string GetServerMCC()
	{
		return PlayerPrefs.GetString("ServerMCC", RegionInfo.CurrentRegion.TwoLetterISORegionName);
	}

	private static string UserKey(string name)
	{
		return string.Format("{0}_{1}", GameData._userData._userNid, name);
	}
}
