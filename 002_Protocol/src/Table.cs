using System.Collections.Generic;

/// <summary>
/// One db table: its column names and its rows by key (the first column), in file order.
/// </summary>
public class Table
{
	public List<string> _colNames = new List<string>();
	public Dictionary<string, List<string>> _rows = new Dictionary<string, List<string>>();
}
