using System.Collections.Generic;

/// <summary>
/// A db table whose key (the first column) repeats: each key holds all of its rows in file order.
/// </summary>
public class TableOverLabKey
{
	public List<string> _colNames = new List<string>();
	public Dictionary<string, List<List<string>>> _rows = new Dictionary<string, List<List<string>>>();

	public void Clear()
	{
		_colNames.Clear();
		_rows.Clear();
	}
}
