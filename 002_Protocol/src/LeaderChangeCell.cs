/*
 * One portrait slot in the leader selection popup. SetData loads a hero by id and starts the slot
 * highlighted if that hero is the current leader. Draw shows or hides the slot depending on
 * whether a hero was loaded. OnClick works like a radio button: every slot receives every click,
 * the clicked slot reports its hero to the view handler and highlights, and the others clear their
 * highlight.
 */
using System;
using UnityEngine;

public class LeaderChangeCell
{
    // UI Object
    private GameObject go;
    public FormationEdit.OnViewHandler _onViewHandler;                                    // 상세보기
    
    private GameObject leaderIconGo;
    private GameObject selectGo;
    private bool _isSelect = false;
    /// <summary>
    /// Setting the value also shows or hides the selection sprite, so Init must have found selectGo
    /// first.
    /// </summary>
    public bool IsSelect { get { return _isSelect; } set { _isSelect = value; selectGo.SetActive(_isSelect); } }

    private bool _isLeader = false;

    // HeroData
    private HeroData.Hero _hero;

    private UITexture txur_hero;
    private UISprite sprt_class;
    private UISprite sprt_grade;
    private UISprite sprt_grade_bg;
    private UILabel lbl_level;

    public LeaderChangeCell() { }

    public void Init(GameObject _go, FormationEdit.OnViewHandler onViewHandler)
    {
        go = _go;
        _onViewHandler = onViewHandler;

        leaderIconGo = go.transform.Find("Sprite_King").gameObject;
        selectGo = go.transform.Find("Sprite_Select").gameObject;

        txur_hero = go.transform.FindChild("Sprite_HeroThum").GetComponent<UITexture>();
        sprt_class = go.transform.FindChild("Sprite_Class").GetComponent<UISprite>();
        sprt_grade = go.transform.FindChild("Sprite_Grade").GetComponent<UISprite>();
        sprt_grade_bg = go.transform.FindChild("Sprite_GradeBG").GetComponent<UISprite>();
        lbl_level = go.transform.FindChild("Label_Lv").GetComponent<UILabel>();
    }

    public void Uninit()
    {
        _onViewHandler = null;
        _isSelect = false;
        _isLeader = false;
        _hero = null;
        txur_hero = null;
        sprt_class = null;
        sprt_grade = null;
        sprt_grade_bg = null;
        lbl_level = null;

        leaderIconGo = null;
        selectGo = null;
        go = null;
    }

    public void Active()
    {
        go.SetActive(true);
    }

    public void Deactive()
    {
        go.SetActive(false);
    }

    public bool IsEmpty()
    {
        return _hero == null;
    }

    /// <summary>
    /// The leader starts selected, so the popup opens with the current leader highlighted.
    /// </summary>
    public void SetData(uint heroId, bool isLeader = false)
    {
        _hero = GameData._heroData.GetHeroData(heroId);
        _isLeader = isLeader;
        IsSelect = _isLeader;
    }

    /// <summary>
    /// With a hero, fills the thumbnail, the level text (level 12 shows "Lv12"), the class and
    /// grade sprites and the crown icon, then shows the slot; without one, the slot is hidden.
    /// </summary>
    public void Draw()
    {
        if (_hero != null)
        {
            string classSpriteName = Util.GetHeroClassSpriteName(_hero._classType);
            string gradeSpriteName = Util.GetHeroGradeSpriteName(_hero._code.ToString());
            string gradeBgSpriteName = Util.GetHeroGradeBgSpriteName(_hero._code.ToString());

            Util.SetHeroThumb(txur_hero, _hero._code, false, UIDrawCall.Clipping.AlphaClip);
            lbl_level.text = string.Format("Lv{0}", _hero._level);
            sprt_class.spriteName = classSpriteName;
            sprt_grade.spriteName = gradeSpriteName;
            sprt_grade_bg.spriteName = gradeBgSpriteName;


            leaderIconGo.SetActive(_isLeader);
            

            Active();
        }
        else
        {
            Deactive();
        }
    }

    /// <summary>
    /// Hidden slots ignore clicks. Objects without "Hero_" in their name, such as Bn_Ok, change
    /// nothing. Any other Hero_ click deselects this slot unless it hit this slot's own object.
    /// </summary>
    public void OnClick(GameObject uiObj)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        if (!uiObj.name.Contains("Hero_"))
        {
            return;
        }
        if (uiObj == go)
        {
            if (_onViewHandler != null)
                _onViewHandler(_hero);

            IsSelect = true;
        }
        else
        {
            IsSelect = false;
        }
    }

}
