/// <summary>
/// Holds a squad of three WantedUnit slots bound to the child objects Unit_0 to Unit_2 of one UI
/// object, for either the user's side or an enemy side. Init must run before the other methods, as
/// it creates the slots; Uninit releases each slot and drops the array. Index-based methods pass
/// data to a slot or clear it, and the count queries scan all three slots.
/// </summary>
public class WantedTeam
{
    private bool _enemy = false;
    private UnityEngine.GameObject _go;
    private WantedUnit[] _units;

    public void Init(UnityEngine.GameObject go, bool enemy = false)
    {
        _go = go;
        _go.SetActive(true);

        _enemy = enemy;

        // Three slots is fixed; AddUnit, DelUnit and GetUnit reject an index of 3 or more with a
        // failed assert.
        _units = new WantedUnit[3];
        for (int i = 0; i < _units.Length; ++i)
        {
            _units[i] = new WantedUnit();
            _units[i].Init(_go.transform.Find(string.Format("Unit_{0}", i)).gameObject);
        }
    }

    public void Uninit()
    {
        for (int i = 0; i < _units.Length; ++i)
        {
            _units[i].Uninit();
        }
        _units = null;
        _go = null;
    }

    public void AddUnit(int index, int id, int code, int userLv, int unitLv, string name, bool isPersonCode = false, bool isFriend = false)
    {
        if (index >= _units.Length)
        {
            Util.Assert(false, string.Empty);
            return ;
        }
        _units[index].IsPersonCode = isPersonCode;
        _units[index].IsFriend = isFriend;
		// The flags are set before SetJoin because the Code setter it calls reads isPersonCode
		// when spawning the model.
		_units[index].SetJoin(id, code, userLv, unitLv, name, _enemy);
    }

    public void DelUnit(int index)
    {
        if (index >= _units.Length)
        {
            Util.Assert(false, string.Empty);
            return;
        }

        _units[index].Clear();
    }

    public WantedUnit GetUnit(int index)
    {
        if (index >= _units.Length)
        {
            Util.Assert(false, string.Empty);
            return null;
        }

        return _units[index];
    }

    public WantedUnit[] GetUnits()
    {
        return _units;
    }

    public bool IsAdd(int id)
    {
        for (int i = 0; i < _units.Length; ++i)
        {
            // Matches on Id; a cleared slot holds Id 0.
            if (_units[i].Id == id)
                return true;
        }

        return false;
    }

    public int GetUnitCount()
    {
        int count = 0;
        for (int i = 0; i < _units.Length; ++i)
        {
            // A slot counts as filled when its Code is nonzero, the same test as
            // WantedUnit.IsEmpty.
            if (_units[i].Code != 0)
                ++count;
        }

        return count;
    }

    public int GetFriendCount() {
        int count = 0;
        for (int i = 0; i < _units.Length; ++i) {
            if (_units[i].IsFriend)
                ++count;
        }

        return count;
    }

    public void ViewTitle()
    {
        string title = string.Empty;
        if (_enemy)
        {
            RaidInfo info = Wanted._wanted._puclibWanted.GetRaidInfo();
            title = GameData._wantedData.GetWantedName(info.Ep, info.Lv, info.Type);
        } else
        {
            title = string.Format(TableData.GetStr("db_text_ui", "title_user_squad", "text"), GameData._userData._userSid);
		}

        _go.transform.Find("Title/Label").GetComponent<UILabel>().text = title;
    }
}
