/*
 * Shows the PvP lobby: the page builds its UI prefab when activated, routes clicks to the normal
 * PvP page, the advanced button or back to the camp page, and tears everything down when
 * deactivated. Deactivate calls Uninit, which destroys the prefab, and Activate calls Init again
 * whenever _isInit is false, so each visit works on a fresh copy. The advanced button's Animator
 * flag LockClick is set on a locked click and cleared in the next LateUpdate, so it acts as a
 * one-shot trigger.
 */
using UnityEngine;

public class PvPLobbyPage : BasePage
{
    /// <summary>
    /// Level threshold compared with the user's level in Activate.
    /// </summary>
    private const int _advancedLevel = 37;
    /// <summary>
    /// UI 관리용 게임오브젝트
    /// </summary>
    private GameObject _go;
    private GameObject _btn_advancedPvP_lock;
    private GameObject _btn_advancedPvP_open;
    private Animator _ani_btnAdvancedPvP;

    public override string GetPageName()
    {
        return "PvPLobbyPage";
    }

    public override void Init()
    {
        base.Init();

        _go = Util.AddUiPage(14, "UiPage/UI_PvP_Lobby", true, true, true, true);
        // The page starts hidden; Activate shows it only after the lock state has been set.
        _go.SetActive(false);

        _ani_btnAdvancedPvP = _go.transform.Find("Anchor/Bn_PvP_Advanced").GetComponent<Animator>();

        _btn_advancedPvP_lock = _go.transform.Find("Anchor/Bn_PvP_Advanced/Lock").gameObject;
        _btn_advancedPvP_open = _go.transform.Find("Anchor/Bn_PvP_Advanced/Open").gameObject;
        _btn_advancedPvP_lock.SetActive(true);
        _btn_advancedPvP_open.SetActive(false);

        // Both button effect objects are moved one layer above the page's own layer.
        NGUITools.SetLayer(_go.transform.Find("Anchor/Bn_PvP_Normal/Effect").gameObject, _go.layer + 1);
        NGUITools.SetLayer(_btn_advancedPvP_open.transform.Find("Effect").gameObject, _go.layer + 1);
    }

    public override void Uninit()
    {
        base.Uninit();

        _ani_btnAdvancedPvP = null;
        _btn_advancedPvP_lock = null;
        _btn_advancedPvP_open = null;

        GameObject.Destroy(_go);
        _go = null;
    }

    public override void Activate()
    {
        if (_isInit == false)
            Init();

        base.Activate();

        bool isLocked = GameData._userData._level < _advancedLevel;
        isLocked = true; //Open goto Advanced

        // Lock and Open are set as opposites, so exactly one of them is visible.
        _btn_advancedPvP_lock.SetActive(isLocked);
        _btn_advancedPvP_open.SetActive(!isLocked);

        _go.SetActive(true);

        CommonUi._topUiOfCampPage.Active(_go.layer, TextMacro.TextUI.Text_투기장);
        Pj1._soundMgr.AddBgm("bgm_camp");
    }

    public override void Deactivate()
    {
        base.Deactivate();
        _go.SetActive(false);

        CommonUi._topUiOfCampPage.Deactive();
        Uninit();

        // The PvP arena atlas textures are released after Uninit has destroyed the objects that
        // used them.
        ResourcesBundle.UnloadTexture("UiAtlas_PvpArena");
        ResourcesBundle.UnloadTexture("UiAtlas_PvpArena_alpha");
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        if(false != _ani_btnAdvancedPvP.GetBool("LockClick"))
            _ani_btnAdvancedPvP.SetBool("LockClick", false);
    }

    public override void OnClick(GameObject uiObj)
    {
        if (IsActive() == false)
            return;

        base.OnClick(uiObj);

        switch (uiObj.name)
        {
            case "Bn_PvP_Normal": NormalPvP(); break;
            case "Bn_PvP_Advanced": AdvancedPvP(); break;
            case "Bn_Close": Close(); break;
        }
    }

    public override void Close()
    {
        base.Close();
        SetNextPage("CampMainPage");
    }

    private void NormalPvP()
    {
        SetNextPage("PvpPage");
    }

    private void AdvancedPvP()
    {
        // Only a click while the Lock child is shown reacts: it raises LockClick for one frame and
        // plays the lock sound.
        if(false != _btn_advancedPvP_lock.activeInHierarchy)
        {
            _ani_btnAdvancedPvP.SetBool("LockClick", true);
            Pj1._soundMgr.AddSound("sfx_Arena_Lock", false);
        }
    }
}
