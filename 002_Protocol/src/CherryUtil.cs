using System;

/// <summary>
/// Cherries (stat fruits): codes 1 str, 2 spd, 3 spr, 4 int, 5 vit, 6 exp and 10 random; names
/// are the "title" column of their db_cherry row (keyed by the stat text).
/// </summary>
public class CherryUtil
{
	static readonly string[] kCherryKeyList = { "", "str", "spd", "spr", "int", "vit", "exp", "", "", "", "random" };

	public static int GetCherryType(string key)
	{
		return Array.IndexOf(kCherryKeyList, key);
	}

	public static string GetCherryName(string key)
	{
		return TableData.GetStr("db_cherry", key, "title");
	}

	public static string GetCherryName(int type)
	{
		return GetCherryName(kCherryKeyList[type]);
	}
}
