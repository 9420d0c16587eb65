/// <summary>
/// Represents one squad slot in the UI: its data fields drive a child named IsAdd showing a spawned
/// hero model, name and unit level, and an optional child named Empty shown when the slot has no
/// unit. Property setters refresh the matching UI as soon as a value changes, but only once Init
/// has given the slot a GameObject; without one, as for a Copy, values are only stored. Clear
/// resets the slot to empty and destroys the model, and Uninit destroys it and detaches the
/// GameObject.
/// </summary>
public class WantedUnit
{
    private UnityEngine.GameObject _go;
    private UnityEngine.GameObject _character;
    private bool enemy = false;
	private bool isPersonCode = false;
    private bool isFriend = false;
    private int id = 0;
    private int userLevel = 0;
    private int unitLevel = 0;
    private int code = 0;
    private string userName = string.Empty;

    public void Init(UnityEngine.GameObject go)
    {
        _go = go;
        _go.SetActive(true);
		// The Empty child is optional; when it exists the empty state is shown and IsAdd hidden,
		// and when it is missing IsAdd stays visible.
		if (_go.transform.Find("Empty") != null)
			_go.transform.Find("Empty").gameObject.SetActive(true);
		_go.transform.Find("IsAdd").gameObject.SetActive(_go.transform.Find("Empty") == null);
	}

    public void Uninit()
    {
        UnityEngine.Object.Destroy(_character);
        _character = null;
        _go = null;
    }

    /// <summary>
    /// Code is assigned after enemy so the spawned model faces the right way, and after Id because
    /// GetModelPos reads id for one model.
    /// </summary>
    public void SetJoin(int _id, int _code, int _userLv, int _unitLv, string _userName, bool _enemy = false)
    {
        enemy = _enemy;
        Id = _id;
        Code = _code;
        UserLevel = _userLv;
        UnitLevel = _unitLv;
        UserName = _userName;
    }

    public WantedUnit Copy()
    {
        // The copy has no GameObject, so no model or label is made; IsPersonCode and IsFriend are
        // left at their defaults.
        WantedUnit copy = new WantedUnit();
        copy.SetJoin(Id, Code, UserLevel, UnitLevel, UserName, enemy);
        return copy;
    }

    public void Clear()
    {
        // Setting Code to 0 first hides IsAdd and shows Empty through the setter; the name and
        // IsPersonCode keep their values.
        Code = 0;
        enemy = false;
        isFriend = false;
        id = 0;
        userLevel = 0;
        unitLevel = 0;
        UnityEngine.Object.Destroy(_character);
        _character = null;
    }

    public bool IsEmpty()
    {
        return Code == 0;
    }
	
	public bool IsPersonCode
	{
		get { return isPersonCode; }
		set { isPersonCode = value; }
	}

    public bool IsFriend
    {
        get { return isFriend; }
        set { isFriend = value; }
    }

    public string UserName
    {
        get { return userName; }

        set {
            userName = value;
            ViewName();
        }
    }

    public int Id
    {
        get { return id; }

        set { id = value; }
    }

    public int UserLevel
    {
        get { return userLevel; }

        set {
            userLevel = value;
            ViewName();
        }
    }
    public int UnitLevel
    {
        get { return unitLevel; }
        set
        {
            unitLevel = value;
            // Example: unitLevel 5 gives the macro text followed by " Lv5".
            if (_go != null)
                _go.transform.Find("IsAdd/Label_Unit_Level").GetComponent<UILabel>().text = string.Format("{0} Lv{1}", TextMacro.TextUI.Text_부대, unitLevel);
        }
    }

    public int Code
    {
        get { return code; }

        set {
            code = value;

            if (_go == null)
                return;

            // A nonzero code spawns a model under IsAdd, placed and scaled by its person code and
            // turned 180 degrees around Y for an enemy.
            if (code != 0)
            {
                _character = Pj1._gameMgr.PopHeroModel(_go.transform.Find("IsAdd").gameObject, code.ToString(),false, false, false, isPersonCode);
                _character.transform.localPosition = GetModelPos(code);
                _character.transform.localScale = GetModelScale(code);
                _character.transform.localEulerAngles = new UnityEngine.Vector3(0, enemy ? 180 : 0, 0);
            }

            _go.transform.Find("IsAdd").gameObject.SetActive(!(code == 0));

			if (_go.transform.Find("Empty") != null)
			{
				_go.transform.Find("Empty").gameObject.SetActive(code == 0);
			}
        }
    }

    private UnityEngine.Vector3 GetModelPos(int code)
    {
        UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;

		// Codes not flagged as person codes are mapped to one with Util.GetHeroPersonCode before
		// the table below is checked.
		if (IsPersonCode == false)
		{
			code = (int)Util.GetHeroPersonCode((uint)code);
		}

        // Only code 535 depends on id, with different offsets for ids 0 and 1; any other id or an
        // unlisted code stays at zero.
        if (code == 535)
        {
            if (id == 0)
                vec = new UnityEngine.Vector3(28, -27, 0);
            else if (id == 1)
                vec = new UnityEngine.Vector3(11, -57, -1);
        }
        else if (code == 533)
        {
            vec = new UnityEngine.Vector3(-40, -69, -2);
        }
        else if (code == 532)
        {
            vec = new UnityEngine.Vector3(-27, -31, -2);
        }
        else if (code == 534)
        {
            vec = new UnityEngine.Vector3(-50, -18, -2);
        }
        else if (code == 543)
        {
            vec = new UnityEngine.Vector3(-12, -49, -2);
        }
        else if (code == 545)
        {
            vec = new UnityEngine.Vector3(-8, -45, -2);
        }

        return vec;
    }

    private UnityEngine.Vector3 GetModelScale(int code)
    {
		// Default scale for unlisted codes; for example, person code 543 gets 260 and 535 gets
		// 190.
		UnityEngine.Vector3 vec = new UnityEngine.Vector3(210f, 210f, 1f);

		if ( isPersonCode == false )
		{
			code = (int)Util.GetHeroPersonCode ( (uint)code );
		}

		if ( code == 535 )
		{
			vec = new UnityEngine.Vector3(190f, 190f, 1f);
		}
		else if ( code == 533 )
		{
			vec = new UnityEngine.Vector3(160f, 160f, 1f);
		}
		else if ( code == 532 )
		{
			vec = new UnityEngine.Vector3(160f, 160f, 1f);
		}
		else if ( code == 534 )
		{
			vec = new UnityEngine.Vector3(160f, 160f, 1f);
		}
		else if ( code == 543 )
		{
			vec = new UnityEngine.Vector3(260f, 260f, 1f);
		}
        else if (code == 545)
        {
            vec = new UnityEngine.Vector3(170f, 170f, 1f);
        }

        return vec;
    }

    private void ViewName()
    {
        // Called from the UserName and UserLevel setters, so with no GameObject yet the value is
        // only stored.
        if (_go == null)
            return;

        _go.transform.Find("IsAdd/Label_Name").GetComponent<UILabel>().text = UserName;
    }
}
