using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Counts the day's quests from db_dailyQuest (columns protocol, count, text): every reply of a
/// quest's protocol is one step, up to its count.
/// </summary>
public class DailyQuestMgr
{
	private DailyQuestUi _dailyQuestUi = null;
	private Dictionary<string, int> _progressDic = new Dictionary<string, int>();
	// Set when the quest text may differ from what the page's label shows.
	private bool _questTextDirty = false;

	public void Init()
	{
		_dailyQuestUi = new DailyQuestUi();
		_dailyQuestUi.Init();
		ClearQuest();
	}

	public void Uninit()
	{
		if (_dailyQuestUi == null)
			return;

		_dailyQuestUi.Uninit();
		_dailyQuestUi = null;
	}

	public DailyQuestUi GetDailyQuestUi()
	{
		return _dailyQuestUi;
	}

	public void ClearQuest()
	{
		_questTextDirty = true;
		_progressDic.Clear();
		foreach (string questKey in TableData.GetTable("db_dailyQuest")._rows.Keys)
			_progressDic.Add(questKey, 0);
	}

	public void SuccessQuest(string resType, XmlDocument outputDoc)
	{
		_questTextDirty = true;
		foreach (string questKey in new List<string>(_progressDic.Keys))
		{
			if (TableData.GetStr("db_dailyQuest", questKey, "protocol") + "_output" == resType && _progressDic[questKey] < TableData.GetInt("db_dailyQuest", questKey, "count"))
				_progressDic[questKey]++;
		}
	}

	/// <summary>
	/// Has the label rewritten at the next update the page shows in.
	/// </summary>
	public void SetQuestTextDirty()
	{
		_questTextDirty = true;
	}

	/// <summary>
	/// Lines of "text progress/count", one per quest.
	/// </summary>
	public string GetQuestText()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, int> progress in _progressDic)
			lines.Add(string.Format("{0} {1}/{2}", TableData.GetStr("db_dailyQuest", progress.Key, "text"), progress.Value, TableData.GetInt("db_dailyQuest", progress.Key, "count")));

		return string.Join("\n", lines.ToArray());
	}

	public void Update()
	{
		if (_dailyQuestUi.IsActive() && _questTextDirty)
		{
			_dailyQuestUi.SetQuestText(GetQuestText());
			_questTextDirty = false;
		}
	}
}
