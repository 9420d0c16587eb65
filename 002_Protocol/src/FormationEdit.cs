/*
 * Drives a 3×3 team formation grid. Init binds nine FormationCell objects to child objects named
 * Hero_i_j. Active or the unit-browsing methods pick a TeamData.Team, and View places each member
 * into the cell that matches its stored position. Editing is modal: CanClick marks which cells
 * accept a given FormationCell.Click mode, and CanClickClear restores the resting state.
 * OnClickCell turns clicks on cells, or on the Bn_Delete and Bn_OutRange buttons, into callbacks
 * to the owning screen. Hero lookups go to hero data or expedition data depending on _type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationEdit
{
    public delegate void OnClickHandler(FormationCell cellHero);
    public delegate void OnEditHandler(bool show);
    public delegate void OnViewHandler(HeroData.Hero hero);
    public OnViewHandler _onViewHandler;                                    // 상세보기
    private OnClickHandler _onClickHandler;                                 // 팀편성 화면 관리
    private OnEditHandler _onEditHandler;                                   // 팀편성 메뉴화면 관리

    private bool _isActive = false;
    public Type _type = Type.Normal;

    /// <summary>
    /// Index into GameData._teamData._teamList, used by GetSelectTeam and the browsing methods.
    /// Active does not change it, so _team can differ from the team at this index.
    /// </summary>
    private int _curUnitIndex = 0;
    public bool _isEditing = false;                                         // 메뉴화면 관리
    private GameObject _go = null;
    private TeamData.Team _team = null;
    private List<FormationCell> _cellList = null;
    private FormationCell _selectCell = null;

    public enum Type
    {
        Normal,
        Expedition,
    }

    public FormationEdit() { }

    /// <summary>
    /// Hides the root, then builds the list in row-major order with i outer and j inner. Hero_1_2
    /// therefore lands at index 1*3+2 = 5, the layout that GetIndexToPos and GetCellPos rely on.
    /// Every one of the nine names must exist under go, because the result of Find is dereferenced.
    /// </summary>
    public void Init(GameObject go, OnClickHandler onClickHandler, OnEditHandler onEditHandler, OnViewHandler onViewHandler = null)
    {
        _go = go;
        _go.SetActive(false);

        _onClickHandler = onClickHandler;
        _onEditHandler = onEditHandler;

        _onViewHandler = onViewHandler;

        _cellList = new List<FormationCell>();

        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                string name = string.Format("Hero_{0}_{1}", i, j);
                FormationCell cell = new FormationCell();
                cell.Init(_go.transform.Find(name).gameObject);
                _cellList.Add(cell);
            }
        }
    }

    /// <summary>
    /// Releases each cell, then the held selection if there is one; the view handler is left
    /// assigned.
    /// </summary>
    public void Uninit()
    {
        for (int i = 0; i < _cellList.Count; ++i)
        {            
            _cellList[i].Uninit();
        }

        _cellList.Clear();

        if (_selectCell != null)
            _selectCell.Uninit();
        _selectCell = null;

        _onEditHandler = null;
        _onClickHandler = null;

        _team = null;
        _go = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// _team and _type must be set before View, which reads both to fill the cells. The root is
    /// shown only after the cells are filled.
    /// </summary>
    public void Active(TeamData.Team team, Type type = Type.Normal)
    {
        _isActive = true;
        _type = type;
        _team = team;
        View();

        _go.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _go.SetActive(false);
    }

    public int GetHeroCount()
    {
        // An unset team is reported through Util.Assert before Count is read.
        if (_team == null)
            Util.Assert(false, string.Empty);

        return _team._dpHeroList.Count;
    }

    public int GetSelectTeamIndex()
    {
        return _curUnitIndex;
    }

    public TeamData.Team GetCurTeam()
    {
        return _team;
    }

    public TeamData.Team GetSelectTeam()
    {
        return GameData._teamData._teamList[_curUnitIndex];
    }

    public HeroData.Hero GetLeader()
    {
        // Uses the team given to Active or picked by browsing, and falls back to the list entry at
        // _curUnitIndex only when none is set.
        TeamData.Team team = _team ?? GetSelectTeam();

        if (_type == Type.Expedition)
            return GameData._expeditionData.GetMemberFromId(team._leaderHeroId);

        return GameData._heroData.GetHeroData(team._leaderHeroId);
    }

    public void SetUnitView(int unitIndex)
    {
        // Only indexes below the team count are accepted; any other value leaves the current team
        // and view unchanged.
        if (unitIndex < GameData._teamData._teamList.Count)
        {
            _curUnitIndex = unitIndex;
            _team = GetSelectTeam();
            View();
        }
    }

    public void UnitViewLeft()
    {
        // Browsing stops at the first and last team instead of wrapping around.
        if (_curUnitIndex > 0)
        {
            _curUnitIndex -= 1;
            _team = GetSelectTeam();
            View();
        }
    }

    public void UnitViewRight()
    {
        if (_curUnitIndex < (GameData._teamData._teamList.Count - 1))
        {
            _curUnitIndex += 1;
            _team = GetSelectTeam();
            View();
        }
    }

    public void ViewLeader()
    {
        if (_onViewHandler != null)
            _onViewHandler(GetLeader());
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;

        switch (uiObj.name)
        {
            default:
                OnClickCell(uiObj);
                break;
        }
    }

    public void CanClick(FormationCell.Click clickType)
    {
        // Enters edit mode and passes false (the negation of _isEditing) to the edit handler.
        // Cells the loop does not assign keep their previous CanClick value.
        _isEditing = true;

        if (_onEditHandler != null)
            _onEditHandler(!_isEditing);

        for (int i = 0; i < _cellList.Count; ++i)
        {
            // Every cell, empty or not, takes the mode for 위치변경, and for 영웅추가 while the team has
            // fewer than five members. With five members, 영웅추가 falls to the branch below, so only
            // occupied cells receive it.
            if ((_team._dpHeroList.Count < 5 && clickType == FormationCell.Click.영웅추가) || clickType == FormationCell.Click.위치변경)
            {
                _cellList[i].CanClick = clickType;
            }
            else 
            {
                // In this branch only cells whose hero id matches a team member receive the mode,
                // checked against each member in turn.
                foreach (TeamData.Team.DpHero heroData in _team._dpHeroList)
                {
                    if (_cellList[i].Hero != null && _cellList[i].Hero._id == heroData._id)
                    {
                        if (clickType != FormationCell.Click.리더변경)
                        {
                            _cellList[i].CanClick = clickType;
                        }
                        // 리더변경의 경우 리더는 선택되지 않도록 하기
                        else
                        {
                            if (_cellList[i].Hero._id != _team._leaderHeroId)
                                _cellList[i].CanClick = clickType;
                            else
                                _cellList[i].CanClick = FormationCell.Click.선택불가;
                        }
                    }

                    else if (_cellList[i] == null)
                    {
                        _cellList[i].CanClick = FormationCell.Click.선택불가;    
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaves edit mode and passes true to the edit handler. Empty cells become 선택불가 and occupied
    /// ones Invalid. Dropping the selection means Bn_Delete and Bn_OutRange do nothing until a cell
    /// is clicked again.
    /// </summary>
    public void CanClickClear()
    {
        _isEditing = false;

        if (_onEditHandler != null)
            _onEditHandler(!_isEditing);

        for (int i = 0; i < _cellList.Count; ++i)
        {
            _cellList[i].CanClick = (_cellList[i].Hero == null ? FormationCell.Click.선택불가 : FormationCell.Click.Invalid);
        }

        _selectCell = null;
    }

    public BtPos GetCellPos(FormationCell cell)
    {
        return GetCellPos(_cellList.IndexOf(cell));
    }

    /// <summary>
    /// Inverse of GetIndexToPos: index 5 gives _x 1 and _y 2. For a cell not in the list, IndexOf
    /// returns -1, which C# integer division and remainder turn into _x 0 and _y -1.
    /// </summary>
    public BtPos GetCellPos(int cellIndex)
    {
        return new BtPos
        {
            _x = cellIndex / 3,
            _y = cellIndex % 3
        };
    }

    /// <summary>
    /// Fills the title_team_members format text with the member count as its argument.
    /// </summary>
    public void TitleView()
    {
        _go.transform.Find("Label_Unit_Value").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_text_ui", "title_team_members", "text"), _team._dpHeroList.Count);
    }

    /// <summary>
    /// Clears all cells, writes each member into the cell at its _pos and flags the one whose id
    /// equals _leaderHeroId. It then refreshes the title and pushes the leader to the view handler.
    /// If two members share a position, the later one wins the cell.
    /// </summary>
    private void View()
    {
        CellClear();

        foreach (TeamData.Team.DpHero heroData in _team._dpHeroList)
        {
            HeroData.Hero hero = new HeroData.Hero();

            // Normal reads the player's hero data and Expedition reads expedition member data,
            // both keyed by the same id.
            if (_type == Type.Normal)
            {
                hero = GameData._heroData.GetHeroData(heroData._id);
            }
            else if (_type == Type.Expedition)
            {
                hero = GameData._expeditionData.GetMemberFromId(heroData._id);
            }

            _cellList[GetIndexToPos(heroData._pos._x, heroData._pos._y)].Hero = hero;
            _cellList[GetIndexToPos(heroData._pos._x, heroData._pos._y)].IsLeader = _team._leaderHeroId == heroData._id;
        }

        TitleView();

        ViewLeader();
    }

    private int GetIndexToPos(int x, int y)
    {
        return x * 3 + y;
    }

    private void CellClear()
    {
        for (int i = 0; i < _cellList.Count; ++i)
        {
            _cellList[i].Hero = null;
        }
    }

    /// <summary>
    /// Matches only cells currently accepting clicks. A click on a locked cell's button returns
    /// null and falls through to the button handling in OnClickCell.
    /// </summary>
    private FormationCell GetCell(GameObject go)
    {
        for (int i = 0; i < _cellList.Count; ++i)
        {
            if (_cellList[i].GetCanClick() && _cellList[i].BnCellGo == go)
            {
                return _cellList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A click on an accepting cell makes it the selection, toggles its highlight and reports it.
    /// Otherwise, with a cell already held, Bn_Delete switches that cell to 영웅빼기 and reports it.
    /// Bn_OutRange switches it to 위치변경 and replays the click on its button, so the first branch
    /// handles it if GetCell accepts it.
    /// </summary>
    public void OnClickCell(GameObject go)
    {
        FormationCell cell = GetCell(go);

        if (cell != null)
        {
            _selectCell = cell;

            if(cell.GetCanClick())
                cell.IsSelect = !cell.IsSelect;

            if (_onClickHandler != null)
                _onClickHandler(cell);

            if (_onEditHandler != null) _onEditHandler(!_isEditing);
        }
        else if (_selectCell != null)
        {
                if (go.name == "Bn_Delete")
                {
                    _selectCell.CanClick = FormationCell.Click.영웅빼기;

                    if (_onClickHandler != null)
                        _onClickHandler(_selectCell);
                }
                else if (go.name == "Bn_OutRange")
                {
                    _selectCell.CanClick = FormationCell.Click.위치변경;
                    OnClickCell(_selectCell.BnCellGo);
                    return;
                }
        }
    }


    /// <summary>
    /// Sets the same ShowHp flag on all nine cells.
    /// </summary>
    public void ShowHp(bool act)
    {
        for (int i = 0; i < _cellList.Count; ++i)
        {
            _cellList[i].ShowHp = act;
        }
    }
}
