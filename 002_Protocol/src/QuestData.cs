/*
 * Holds running quests in an untyped ArrayList and counts slot use from each Quest's _slot, where
 * Invalid means the quest occupies no slot. There are _normalSlotCount normal slots, and each
 * entry of _extraSlotGlodList adds one extra slot with its gold price. New quests fill normal
 * slots first.
 */
using System.Collections;

public class QuestData {

	// for lazy update
	public float _updateAvailableTargetTime = 0.0f;
	public int _updateResetGold = 0;

	public Quest _lastCompleteQuestData = null;

	public int _normalSlotCount = 0;
	public int _questComplete5minGold = 0;
	public int _questCompleteMaxGold = 0;

	public ArrayList _questDataList = new ArrayList();
	public ArrayList _extraSlotGlodList = new ArrayList();

	public Quest GetQuestDataFromQuestCode(uint questCode) {
		foreach (Quest questData in _questDataList) {
			if ( questData._code == questCode ) {
				return questData;
			}
		}
		return null;	
	}

	public Quest GetQuestDataFromRegion(int regionNo) {
		foreach (Quest questData in _questDataList) {
			if ( questData._region == regionNo ) {
				return questData;
			}
		}
		return null;
	}

	public bool IsIngSlotAvailable() {
		int slotCount = GetTotalIngCount();
		// Capacity is the normal slots plus one per extra-slot gold entry: 3 normal slots and 2
		// entries allow 5 occupied quests.
		if ( slotCount < _normalSlotCount + _extraSlotGlodList.Count ) {
			return true;
		}
		return false;
	}

	public int GetTotalIngCount() {
		int ret = 0;
		foreach ( Quest questData in _questDataList ) {
			if ( questData._slot != Quest.SlotType.Invalid ) {
				ret++;
			}
		}
		return ret;
	}

	public int GetNormalIngCount() {
		int ret = 0;
		foreach ( Quest questData in _questDataList ) {
			if ( questData._slot == Quest.SlotType.Normal) {
				ret++;
			}
		}
		return ret;
	}

	public int GetExtraIngCount() {
		int ret = 0;
		foreach ( Quest questData in _questDataList ) {
			if ( questData._slot == Quest.SlotType.Extra ) {
				ret++;
			}
		}
		return ret;
	}

	public Quest.SlotType GetNewIngSlotType() {
		// Callers must check IsIngSlotAvailable first; the assert states that precondition.
		Util.Assert( IsIngSlotAvailable() == true, string.Empty );
		if ( GetNormalIngCount() < _normalSlotCount ) {
			return Quest.SlotType.Normal;
		}
		return Quest.SlotType.Extra;
	}

	public int GetNewIngRequireGold() {
		Util.Assert( IsIngSlotAvailable() == true, string.Empty );
		if ( GetNormalIngCount() < _normalSlotCount ) {
			return 0;
		}
		else {
			int gInd = GetTotalIngCount();
			// The next extra slot's index is the occupied count minus the normal slots: with 3
			// normal and 4 occupied, the price is entry 1.
			int nIndex = gInd - _normalSlotCount;
		
			if ( nIndex < _extraSlotGlodList.Count ) {
				// Entries are boxed values, so this unboxing cast throws unless each one is a
				// boxed int.
				return (int)(_extraSlotGlodList[nIndex]);
			}

			// "신규 슬롯 구매가 필요합니다."
			Util.Assert(false, string.Empty);
			return 0;
		}
	}

	public ArrayList GetQuestDataList(Quest.SlotType slotType) {
		ArrayList questDataListBySlotType = new ArrayList();
		foreach ( Quest questData in _questDataList ) {
			// Returns a new list, but the quests in it are the same objects.
			if ( questData._slot == slotType ) {
				questDataListBySlotType.Add(questData);
			}
		}
		return questDataListBySlotType;
	}

	public ArrayList GetTotalQuestIngHeroIdList() {
		ArrayList ret = new ArrayList();
		foreach (Quest questData in _questDataList) {
			// The foreach casts each element to uint, so _heorIdList must hold boxed uint values.
			// Duplicates across quests are kept.
			foreach ( uint heroId in questData._heorIdList ) {
				ret.Add(heroId);
			}
		}
		return ret;
	}

	public bool IsQuestIngHero(uint heroId) {
		// Checks every listed quest, whatever its slot.
		foreach (Quest questData in _questDataList) {
			foreach ( uint questHeroId in questData._heorIdList ) {
				if (questHeroId == heroId ) {
					return true;
				}
			}
		}
		return false;
	}

	public class Quest {

		public enum QuestType {
			Invalid = 0,
			Normal = 1,
			Train = 2,
			Farming = 3,
			Special = 4,
		}

		public enum SlotType {
			Invalid = 0,
			Normal = 1,
			Extra = 2,
		}

		public uint _code = 0;
		public QuestType _type = QuestType.Invalid;
		public int _region = 0;
		public int _maxHeroes = 0;
		public int _probBonus = 0;
		public int _durationMin = 0;
		/// <summary>
		/// Invalid keeps a quest out of all slot counts.
		/// </summary>
		public SlotType _slot = SlotType.Invalid;
		public float _completeTargetTime = 0;
		public uint _leaderHeroId = 0;
		public float _questActionOccurTargetTime = 0;

		public ArrayList _heorIdList = new ArrayList();
		public ArrayList _questActionList = new ArrayList();		
	}
}
