/*
 * Shows one team's formation. A 3×3 grid of Hero slots gets a pooled hero model for each deployed
 * hero, with level, class and leader marks, plus HP, SP or MP gauges for expedition enemies.
 * Numbered Bn_Unit buttons and left/right steps choose an index into GameData's team list.
 * View(int) destroys the previous models, lays out that team, reports the leader to the optional
 * handler and highlights the matching button. ViewButton locks buttons beyond the team count. Init
 * must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitView
{
    /// <summary>
    /// Wraps one team button: Index sets its label, Lock blocks selection, and Select switches its
    /// label and background between grey and white.
    /// </summary>
    public class BtnUnit
    {
        private int _index = -1;
        private GameObject _go;
        private bool _isLock;
        private bool _isSelect;

        public BtnUnit(GameObject go)
        {
            _go = go;
            Select = false;
        }

        public void Uninit()
        {
            _go = null;
        }

        public GameObject Go
        {
            get { return _go; }
            set { _go = value; }
        }

        public int Index
        {
            get { return _index; }
            set {
                _index = value;
                // The label is one-based: index 0 shows "1".
                _go.transform.FindChild("Label").GetComponent<UILabel>().text = (_index + 1).ToString();
            }
        }

        public bool Lock
        {
            get { return _isLock; }
            set {
                _isLock = value;
                // Locking also deselects; unlocking leaves the selection unchanged.
                if (_isLock) {
                    Select = !_isLock;
                }

                // Buttons without a Sprite_Lock child skip the lock sprite.
                if (_go.transform.FindChild("Sprite_Lock") != null) {
                    _go.transform.FindChild("Sprite_Lock").gameObject.SetActive(_isLock);
                }
            }
        }

        public bool Select
        {
            get { return _isSelect; }
            set {
                _isSelect = value;
                Color fontColor = new Color();
                if (!_isSelect) {
                    fontColor = new Color(0.3607843f, 0.372549f, 0.372549f);
                } else {
                    fontColor = Color.white;
                }

                _go.transform.FindChild("Label").GetComponent<UILabel>().color = fontColor;
                _go.transform.FindChild("Background").GetComponent<UISprite>().color = fontColor;
            }
        }

    }

    public delegate void OnViewHandler(HeroData.Hero hero);
    /// <summary>
    /// Called by ViewLeader with the selected team's leader; it may be null, and then nothing is
    /// called.
    /// </summary>
    public OnViewHandler _onViewHandler;

    private bool _isActive;
    /// <summary>
    /// Index into GameData._teamData._teamList of the team on show; it starts at 0.
    /// </summary>
    private int _curUnitIndex;
    private GameObject _go;
    /// <summary>
    /// Keyed by button GameObject, so SelectUnit maps a clicked object straight to its button.
    /// </summary>
    private Dictionary<GameObject, BtnUnit> _btnUnitDic = new Dictionary<GameObject, BtnUnit>();
    /// <summary>
    /// Models popped for the shown team; View(int), Clear and Uninit destroy them.
    /// </summary>
    private List<GameObject> _heroGoList = new List<GameObject>();
    
    public void Init(GameObject go, OnViewHandler onViewHandler = null)
    {
        _go = go;
        _onViewHandler = onViewHandler;

        if (_go.transform.FindChild("Bn_Unit") != null) {
            // Buttons are found by name, Bn_Unit_0 up to the child count minus one. Only the first
            // starts unlocked until ViewButton runs.
            for (int i = 0; i < _go.transform.FindChild("Bn_Unit").childCount; ++i) {
                var path = string.Format("Bn_Unit/Bn_Unit_{0}", i);
                var btnUnit = new BtnUnit(_go.transform.FindChild(path).gameObject);
                btnUnit.Index = i;
                btnUnit.Lock = (i > 0);
                _btnUnitDic[btnUnit.Go] = btnUnit;
            }
        }
    }

    public void Uninit()
    {
        foreach (GameObject heroGo in _heroGoList) {
            GameObject.Destroy(heroGo);
        }
        _heroGoList.Clear();

        var enumerator = _btnUnitDic.GetEnumerator();
        // The enumerator moves once before the loop and once after each button, so Count passes
        // visit each entry once.
        enumerator.MoveNext();
        for (int i = 0; i < _btnUnitDic.Count; ++i) {
            enumerator.Current.Value.Uninit();
            enumerator.MoveNext();
        }

        _btnUnitDic.Clear();
        _go = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Active()
    {
        _isActive = true;
        _go.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _go.SetActive(false);
    }

    public void Clear()
    {
        foreach (GameObject heroGo in _heroGoList) {
            GameObject.Destroy(heroGo);
        }
        _heroGoList.Clear();
    }

    public int GetSelectTeamIndex()
    {
        return _curUnitIndex;
    }

    public TeamData.Team GetSelectTeam()
    {
        return GameData._teamData._teamList[_curUnitIndex];
    }

    public HeroData.Hero GetLeader()
    {
        TeamData.Team team = GetSelectTeam();
        return GameData._heroData.GetHeroData(team._leaderHeroId);
    }

    public void UnitViewLeft()
    {
        if (_curUnitIndex > 0) {
            _curUnitIndex--;
            View(_curUnitIndex);
        }
    }
    
    public void UnitViewRight()
    {        
        // Stops at the last team; stepping past either end does nothing and does not redraw.
        if (_curUnitIndex < GameData._teamData._teamList.Count - 1) {
            _curUnitIndex++;
            View(_curUnitIndex);
        }
    }

    /// <summary>
    /// Returns false only for a locked button. An object that is not a unit button trips the assert
    /// and returns true without changing the team.
    /// </summary>
    public bool SelectUnit(GameObject uiObj)
    {
        if (!_btnUnitDic.ContainsKey(uiObj)) {
            Util.Assert(false, string.Empty);
            return true;
        }

        if (_btnUnitDic[uiObj].Lock) {
            return false;
        }

        _curUnitIndex = _btnUnitDic[uiObj].Index;
        View(_curUnitIndex);
        return true;
    }

    public void ViewLeader()
    {
        if (_onViewHandler != null) {
            _onViewHandler(GetLeader());
        }
    }

    public void ViewButton()
    {
        var enumerator = _btnUnitDic.GetEnumerator();
        enumerator.MoveNext();
        for (int i = 0; i < _btnUnitDic.Count; ++i) {
            // A button is locked when no team has its index: with 2 teams, buttons 0 and 1 unlock
            // and 2 onward lock.
            enumerator.Current.Value.Lock = (enumerator.Current.Value.Index >= GameData._teamData._teamList.Count);
            enumerator.MoveNext();
        }
    }

    private void View(int index, bool isRight = false)
    {
        foreach (GameObject heroGo in _heroGoList) {
            GameObject.Destroy(heroGo);
        }
        _heroGoList.Clear();

        TeamData.Team team = GameData._teamData._teamList[index];
        View(team, isRight);
    }

    /// <summary>
    /// Earlier models are not destroyed here; View(int) and Clear do that. The highlighted button
    /// follows _curUnitIndex, not the team passed in.
    /// </summary>
    public void View(TeamData.Team team, bool isRight = false)
    {
        // All nine slots are hidden first, so positions without a hero stay hidden.
        for (int y = 0; y < 3; ++y) {
            for (int x = 0; x < 3; ++x) {
                string path = string.Format("Hero_{0}_{1}", y, x);
                _go.transform.FindChild(path).gameObject.SetActive(false);
            }
        }

        foreach (TeamData.Team.DpHero dpHero in team._dpHeroList) {
            HeroData.Hero hero = GameData._heroData.GetHeroData(dpHero._id);

            // 원정 에너미 처치시 안보여줌.
            ExpeditionEnemy enemy = dpHero as ExpeditionEnemy;
            // Defeated expedition enemies, with Hp 0, get no slot and no model.
            if(enemy != null && enemy.Hp == 0)
                continue;

            // Slot names use _pos._x first, then _pos._y. With isRight, x is shifted down by 4,
            // e.g. position (5, 2) uses Hero_1_2.
            string heroInfoPath = string.Format("Hero_{0}_{1}", dpHero._pos._x, dpHero._pos._y);
            if (isRight) {
                heroInfoPath = string.Format("Hero_{0}_{1}", dpHero._pos._x - 4, dpHero._pos._y);
            }
            // Labels are filled only when the id resolves in HeroData; the model is drawn either
            // way from dpHero._code.
            if (hero != null) {
                if (_go.transform.FindChild(string.Format("{0}/Label_Level",heroInfoPath)) != null) {
                    _go.transform.FindChild(string.Format("{0}/Label_Level", heroInfoPath)).GetComponent<UILabel>().text = string.Format("Lv {0}", hero._level);
                }
                
                if (_go.transform.FindChild(string.Format("{0}/Sprite_Class", heroInfoPath)) != null) {
                    _go.transform.FindChild(string.Format("{0}/Sprite_Class", heroInfoPath)).GetComponent<UISprite>().spriteName = Util.GetHeroClassSpriteName(hero._classType);
                }
                
                if (_go.transform.FindChild(string.Format("{0}/Sprite_Leader", heroInfoPath)) != null) {
                    _go.transform.FindChild(string.Format("{0}/Sprite_Leader", heroInfoPath)).gameObject.SetActive(team._leaderHeroId == dpHero._id);
                }
            }

            // 영웅 그리기
            GameObject heroSampleGo = _go.transform.FindChild(string.Format("{0}/Hero_Sample", heroInfoPath)).gameObject;
            GameObject heroGo = Pj1._gameMgr.PopHeroModel(_go.transform.FindChild(string.Format("{0}", heroInfoPath)).gameObject, dpHero._code.ToString());
            // The model takes Hero_Sample's local position, moved along z by minus the y position
            // (y = 2 gives -2), and its scale, and is then placed under the sample's parent.
            heroGo.transform.localPosition = heroSampleGo.transform.localPosition + new Vector3(0, 0, -dpHero._pos._y);
            heroGo.transform.localScale = heroSampleGo.transform.localScale;
            heroGo.transform.parent = heroSampleGo.transform.parent;
            // The slot and the model go one layer above the view.
            NGUITools.SetLayer(_go.transform.FindChild(string.Format("{0}", heroInfoPath)).gameObject, _go.layer + 1);
            heroGo.layer = _go.layer + 1;

            _heroGoList.Add(heroGo);

            heroSampleGo.SetActive(false);
            heroGo.SetActive(true);
            _go.transform.FindChild(heroInfoPath).gameObject.SetActive(true);

            // 원정 게이지
            if (enemy != null) {
                if (_go.transform.FindChild(string.Format("{0}/Gauge", heroInfoPath)) != null) {
                    int heroClass = TableData.GetInt("db_hero", enemy._code.ToString(), "class");
                    bool isSp = (heroClass == (int)HeroData.Class.TANKERA || heroClass == (int)HeroData.Class.TANKERB); // 탱커A, 탱커B만 Sp Gauge(분노) 표시
                    bool isMp = (heroClass == (int)HeroData.Class.SUPPORTA || heroClass == (int)HeroData.Class.SUPPORTB); // 서포터A, 서포터B만 Mp Gauge(명상) 표시

                    Transform gaugeTr = _go.transform.FindChild(string.Format("{0}/Gauge", heroInfoPath));
                    gaugeTr.FindChild("Slider_Sp").gameObject.SetActive(isSp);
                    gaugeTr.FindChild("Slider_Mp").gameObject.SetActive(isMp);

                    // 레벨
                    gaugeTr.FindChild("Label_Lv").GetComponent<UILabel>().text = enemy._level.ToString();
                    gaugeTr.FindChild("sprite_LevelBG").GetComponent<UISprite>().spriteName = Util.GetHeroGradeBgSpriteName(enemy._code.ToString()); // 등급

                    UISlider sliderHp = gaugeTr.FindChild("Slider_Hp").GetComponent<UISlider>();
                    if (sliderHp != null) {
                        // HP fraction, e.g. Hp 30 of HpMax 120 gives 0.25.
                        sliderHp.value = (float)enemy.Hp / (float)enemy.HpMax;
                    }
                    if (isSp) {
                        UISlider sliderSp = gaugeTr.FindChild("Slider_Sp").GetComponent<UISlider>();
                        if (sliderSp != null) {
                            // Sp is on a 0–100 scale, so 50 fills half the bar. An empty bar is
                            // hidden, and Sprite_Sp_Full shows at 100 or more.
                            sliderSp.value = enemy.Sp / 100f;
                        }
                        sliderSp.gameObject.SetActive(sliderSp.value > 0f);

                        if (gaugeTr.FindChild("Sprite_Sp_Full") != null) {
                            gaugeTr.FindChild("Sprite_Sp_Full").gameObject.SetActive(sliderSp.value >= 1f);
                        }
                    }
                    else if (isMp) {
                        UISlider sliderMp = gaugeTr.FindChild("Slider_Mp").GetComponent<UISlider>();
                        if (sliderMp != null) {
                            sliderMp.value = enemy.Mp / 100f;
                        }

                        // The full marker belongs to SP only, so it stays hidden for MP users.
                        if (gaugeTr.FindChild("Sprite_Sp_Full") != null) {
                            gaugeTr.FindChild("Sprite_Sp_Full").gameObject.SetActive(false);
                        }
                    }

                    if (gaugeTr.FindChild("Sprite_TurnHighlight") != null) {
                        gaugeTr.FindChild("Sprite_TurnHighlight").gameObject.SetActive(false);
                    }
                }
            }
        }

        // After layout, the leader is reported, and only the button whose Index equals
        // _curUnitIndex is shown selected.
        ViewLeader();

        var btnUnitEnumerator = _btnUnitDic.GetEnumerator();
        btnUnitEnumerator.MoveNext();
        for (int i = 0; i < _btnUnitDic.Count; ++i) {
            btnUnitEnumerator.Current.Value.Select = (btnUnitEnumerator.Current.Value.Index == _curUnitIndex);
            btnUnitEnumerator.MoveNext();
        }
    }
}
