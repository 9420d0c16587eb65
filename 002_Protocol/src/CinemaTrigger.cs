/*
 * Looks up story scene numbers for the current map in the db_story_trigger table, whose rows are
 * grouped by map resource id and matched against a node written as "pathId:nodeNo". Init must run
 * before either query, since it sets the map id and loads the table that both read. Both queries
 * collect the indices of rows to skip and use what remains. They only act at dungeon level 0, and
 * GetSceneNo also acts when a dev option forces story play.
 */
using System;
using System.Collections;

public class CinemaTrigger
{
	/// <summary>
	/// Rows keyed by map resource id, each a list of column texts whose positions are found by name
	/// in _colNames.
	/// </summary>
	private TableOverLabKey _table;
	public string _mapResId = string.Empty;
	
	public CinemaTrigger()
	{
	}
	
	public void Init(string mapResId)
	{
		_mapResId = mapResId;
		
		_table = new TableOverLabKey();
		string filePath = TableData.GetLangaugeDbPath("db_story_trigger");
		BinaryDBParser.BinaryOverLabKeyDBParser("db_story_trigger", filePath, _table);
	}
	
	public void Uninit()
	{
		_table.Clear();
		_table = null;
	}
	
	/// <summary>
	/// Works on a copy of the map's row list and removes from it every row not at this node, then
	/// clears it if any remain; the table's own rows are left for later lookups.
	/// </summary>
	public bool IsHereAnyScene(DgNode.NodeId nodeId)
	{
		if (GameData._dungeonData._level == 0)
		{
			var rows = new System.Collections.Generic.List<System.Collections.Generic.List<string>>(_table._rows[_mapResId]);
			
			var tmpRows = new System.Collections.Generic.List<int>();
			// For pathId 3 and nodeNo 5 the key is "3:5", compared as text with the node column.
			string nodeStr = string.Format("{0}:{1}", nodeId._pathId, nodeId._nodeNo);
			int idxNode = _table._colNames.IndexOf("node");
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i][idxNode] != nodeStr)
				{
					tmpRows.Add(i);
				}
			}
			
			// Indices are removed from highest to lowest so each removal leaves the lower indices
			// still pointing at the right rows.
			for (int i = tmpRows.Count - 1; i >= 0; i--)
			{
				rows.RemoveAt(tmpRows[i]);
			}
			
			if (rows.Count > 0)
			{
				rows.Clear();
				return true;
			}
		}
		
		return false;
	}
	
	public ArrayList GetSceneNo(DgNode.NodeId nodeId, string triggerType, int battleSeqIdx = -1, string playType = null, bool searchTutorial = true)
	{
		Util.Assert(triggerType == "node" || triggerType == "tutorial" || triggerType == "battle_start" || triggerType == "battle_end" || triggerType == "node_battle_exit");
				
		var list = new ArrayList();
		if (GameData._dungeonData._level == 0 || DevPlayOption.GetInstance()._playStoryForced)
		{
			var rows = _table._rows[_mapResId];
			
			var tmpRows = new System.Collections.Generic.List<int>();
			string nodeStr = string.Format("{0}:{1}", nodeId._pathId, nodeId._nodeNo);
			// 컬럼 인덱스 구해놓고...
			int idxNode = _table._colNames.IndexOf("node");
			int idxTrigger = _table._colNames.IndexOf("trigger");
			int idxBattleSeqIdx = _table._colNames.IndexOf("battle_seq_idx");
			int idxPlayType = _table._colNames.IndexOf("play_type");
			
			// A row is kept when its node matches and its trigger equals triggerType, or, with
			// searchTutorial, equals "tutorial". A kept row is then dropped if battleSeqIdx is not
			// -1 and differs from the battle_seq_idx text, or if playType is not null and differs
			// from play_type. An index can be added twice, which the membership check below
			// tolerates.
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i][idxNode] != nodeStr || rows[i][idxTrigger] != triggerType)
				{
					if (searchTutorial)
					{
						if (rows[i][idxNode] != nodeStr || rows[i][idxTrigger] != "tutorial")
						{
							tmpRows.Add(i);
							continue;
						}
					}
					else
					{
						tmpRows.Add(i);
						continue;
					}
					
					if (battleSeqIdx != -1 && rows[i][idxBattleSeqIdx] != battleSeqIdx.ToString())
						tmpRows.Add(i);

					if (playType != null && rows[i][idxPlayType] != playType)
						tmpRows.Add(i);
					
					continue;
				}
				
				if (battleSeqIdx != -1 && rows[i][idxBattleSeqIdx] != battleSeqIdx.ToString())
					tmpRows.Add(i);
				
				if (playType != null && rows[i][idxPlayType] != playType)
					tmpRows.Add(i);
			}
			
			int idxScene = _table._colNames.IndexOf("scene");
			for (int i = 0; i < rows.Count; i++)
			{
				bool found=false;
				foreach(int ii in tmpRows)
				{
					if (ii==i)
					{
						found=true;
						break;
					}
				}
				
				if (found)
				{
					continue;
				}
				
				// Convert.ToInt32 throws a FormatException if a kept row's scene text is not an
				// integer.
				list.Add(Convert.ToInt32(rows[i][idxScene]));
			}
			
			tmpRows.Clear();
			
			if (list.Count == 0)
			{
				if (triggerType == "battle_start" || triggerType == "battle_end")
				{
					// For battle index 0 with no match, the search repeats on node and trigger
					// alone, so battle_seq_idx, play_type and tutorial rows no longer affect the
					// result.
					if (battleSeqIdx == 0)
					{
						// .. node/tutorial 체크할 때 WHERE했던 값 초기화
						rows = _table._rows[_mapResId];
						for (int i = 0; i < rows.Count; i++)
						{
							if (rows[i][idxNode] != nodeStr || rows[i][idxTrigger] != triggerType)
							{
								tmpRows.Add(i);
							}
						}
						
						for (int i = 0; i < rows.Count; i++)
						{
							bool found=false;
							foreach(int ii in tmpRows)
							{
								if (ii==i)
								{
									found=true;
									break;
								}
							}
							
							if (found)
							{
								continue;
							}
							
							list.Add(Convert.ToInt32(rows[i][idxScene]));
						}
			
						tmpRows.Clear();
					}
				}
			}
			
		}
		
		// Empty when the level is not 0 and story play is not forced, or when no row matched.
		return list;
	}
}
