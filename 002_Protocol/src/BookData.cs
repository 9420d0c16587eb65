using System.Collections.Generic;

/// <summary>
/// The hero book as the herobook replies give it: the heroes collected (by person code) and,
/// per collection episode of db_book_hero_collection, its prize state ("prize_acquired" 0/1,
/// "prize_gold").
/// </summary>
public class BookData
{
	public HashSet<int> _collectedCodeSet = new HashSet<int>();
	Dictionary<string, Dictionary<string, int>> _episodeInfoDic = new Dictionary<string, Dictionary<string, int>>();

	public int CollectedCount
	{
		get { return _collectedCodeSet.Count; }
	}

	public bool IsCollected(int personCode)
	{
		return _collectedCodeSet.Contains(personCode);
	}

	/// <summary>
	/// Lists every episode that db_book_hero_collection needs heroes for, with no prize taken yet.
	/// </summary>
	public void SetNecessaryHeroCode()
	{
		Table table = TableData.GetTable("db_book_hero_collection");
		int idCol = table._colNames.IndexOf("id");
		foreach (List<string> row in table._rows.Values)
		{
			if (!_episodeInfoDic.ContainsKey(row[idCol]))
				SetCollectedEpisodeInfo(row[idCol], "prize_acquired", 0);
		}
	}

	public void SetCollectedEpisodeInfo(string id, string key, int value)
	{
		if (!_episodeInfoDic.ContainsKey(id))
			_episodeInfoDic[id] = new Dictionary<string, int>();
		_episodeInfoDic[id][key] = value;
	}

	public int GetCollectedEpisodeInfo(string id, string key)
	{
		Dictionary<string, int> info;
		int value = 0;
		if (_episodeInfoDic.TryGetValue(id, out info))
			info.TryGetValue(key, out value);
		return value;
	}

	public Dictionary<string, Dictionary<string, int>> GetCollectedHeroInEpisode()
	{
		return _episodeInfoDic;
	}
}
