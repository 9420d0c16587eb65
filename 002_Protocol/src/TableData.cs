/*
 * Tables live in one static dictionary by name. LoadCustomTable parses a file into a new Table and
 * replaces any table of the same name, and LoadTables empties the store. Every getter goes through
 * GetTable and GetStr, so a missing table, row or column gives "". The numeric getters turn ""
 * into 0 and parse any other text with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The db tables by name, read from Resources/db/&lt;language code&gt;/&lt;name&gt; (see BinaryDBParser),
/// with the lookups by row key and column name. A missing table, row or cell reads as empty or 0.
/// </summary>
public class TableData
{
	private static Dictionary<string, Table> _tables = new Dictionary<string, Table>();

	public static void LoadTables()
	{
		_tables.Clear();
	}

	public static void LoadCustomTable(string tableName)
	{
		Table table = new Table();
		// The path uses the language code at load time, so a table keeps its text until it is
		// loaded again.
		BinaryDBParser.DBParser(GetLangaugeDbPath(tableName), table);
		_tables[tableName] = table;
	}

	public static string GetLangaugeDbPath(string tableName)
	{
		return string.Format("db/{0}/{1}", Pj1._languageCode, tableName);
	}

	/// <summary>
	/// Joins the given parts with "_": ("1001", "3") gives "1001_3".
	/// </summary>
	public static string MakeKey(string key1, string key2 = null, string key3 = null)
	{
		string key = key1;
		if (key2 != null)
		{
			key += "_" + key2;
		}
		if (key3 != null)
		{
			key += "_" + key3;
		}
		return key;
	}

	public static Table GetTable(string tableName)
	{
		Table table;
		_tables.TryGetValue(tableName, out table);
		return table;
	}

	public static bool IsExist(string tableName, string key, string colName = null)
	{
		Table table = GetTable(tableName);
		// When colName is null, only the row key is checked.
		return table != null && table._rows.ContainsKey(key) && (colName == null || table._colNames.Contains(colName));
	}

	public static string GetStr(string tableName, string key, string colName = "text")
	{
		Table table = GetTable(tableName);
		List<string> row;
		if (table == null || !table._rows.TryGetValue(key, out row))
		{
			return string.Empty;
		}

		int idx = table._colNames.IndexOf(colName);
		// A row shorter than the column list reads as "" for the missing cells.
		return idx >= 0 && idx < row.Count ? row[idx] : string.Empty;
	}

	public static int GetInt(string tableName, string key, string colName)
	{
		string str = GetStr(tableName, key, colName);
		// For example "12" gives 12 and "" gives 0. Text that is not a number makes int.Parse
		// throw a FormatException.
		return str.Length > 0 ? int.Parse(str, CultureInfo.InvariantCulture) : 0;
	}

	public static uint GetUInt(string tableName, string key, string colName)
	{
		string str = GetStr(tableName, key, colName);
		return str.Length > 0 ? uint.Parse(str, CultureInfo.InvariantCulture) : 0;
	}

	public static float GetFloat(string tableName, string key, string colName)
	{
		string str = GetStr(tableName, key, colName);
		return str.Length > 0 ? float.Parse(str, CultureInfo.InvariantCulture) : 0f;
	}

	/// <summary>
	/// Keys of the rows whose column holds the value, in file order.
	/// </summary>
	public static List<string> GetKeyList(string tableName, string colName, string value)
	{
		List<string> keyList = new List<string>();
		Table table = GetTable(tableName);
		if (table != null)
		{
			int idx = table._colNames.IndexOf(colName);
			foreach (KeyValuePair<string, List<string>> kv in table._rows)
			{
				// When the column is not found, idx is -1, nothing matches and the list comes back
				// empty.
				if (idx >= 0 && idx < kv.Value.Count && kv.Value[idx] == value)
				{
					keyList.Add(kv.Key);
				}
			}
		}
		return keyList;
	}
}
