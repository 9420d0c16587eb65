using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a db table from its TextAsset: tab-separated lines, the first one the column names, the
/// first column of every row its key. A missing file gives an empty table.
/// </summary>
public class BinaryDBParser
{
	public static void DBParser(string filePath, Table table)
	{
		foreach (List<string> row in ReadRows(filePath, table._colNames))
		{
			table._rows[row[0]] = row;
		}
	}

	public static void BinaryOverLabKeyDBParser(string tableName, string filePath, TableOverLabKey table)
	{
		foreach (List<string> row in ReadRows(filePath, table._colNames))
		{
			List<List<string>> rows;
			if (!table._rows.TryGetValue(row[0], out rows))
			{
				rows = new List<List<string>>();
				table._rows.Add(row[0], rows);
			}
			rows.Add(row);
		}
	}

	private static List<List<string>> ReadRows(string filePath, List<string> colNames)
	{
		List<List<string>> rows = new List<List<string>>();
		TextAsset textAsset = ResourcesBundle.Load(filePath, typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			return rows;
		}

		foreach (string line in textAsset.text.Replace("\r", string.Empty).Split('\n'))
		{
			if (line.Length == 0)
			{
				continue;
			}

			if (colNames.Count == 0)
			{
				colNames.AddRange(line.Split('\t'));
			}
			else
			{
				rows.Add(new List<string>(line.Split('\t')));
			}
		}
		return rows;
	}
}
