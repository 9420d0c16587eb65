/*
 * Drives the manual action-selection screen for one battle turn. Activate parses an XML
 * description of the acting hero's possible actions and targets. Refresh redraws the buttons,
 * target portraits, field marks and dimming for the current choice. DoAction writes the chosen
 * action back as XML to the turn state and closes the screen through Deactivate. The current
 * choice is not kept in fields: it lives in which Sprite_Select and Sprite_Disable children are
 * active, and IsSpecialActionSelected, DoAction and OnClick read it back from there. Init must run
 * before Activate, and Activate must run before Refresh, DoAction or Deactivate, because those use
 * the parsed document, the actor hero and the ghost frame that Activate creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
/// Owns one action-selection screen and serves one actor per Activate/Deactivate pair. Warriors and
/// thieves use the Type1 button panel; wizards and supporters use the Type2 panel.
/// </summary>
public class BtActionSelectPage
{
    /// <summary>
    /// Root of the ActionSelect UI, found in Init under the battle page and cleared in Uninit.
    /// Every button, slot and info-box lookup is a Find relative to it.
    /// </summary>
    UnityEngine.Transform _rootTr;
    /// <summary>
    /// True from Activate until Deactivate. Update and OnClick return at once while it is false, so
    /// clicks on a hidden page are ignored.
    /// </summary>
    bool _isActive = false;
    /// <summary>
    /// Shown through ShowSkillInfo for the MP recovery button and for normal-mode wizard or
    /// supporter refreshes. ShowSkillInfo hides the box when this code is absent from db_skill.
    /// </summary>
    const uint kMpRecoverySkillCode = 300000; // 마도사 마나회복 스킬
    /// <summary>
    /// World positions of the Hero_ActSel_i slots as laid out in the scene. They are captured once
    /// in Init, before Refresh starts moving slots, so the right-aligned layout is always computed
    /// from the original anchors.
    /// </summary>
    List<UnityEngine.Vector3> _selHeroPosList = new List<UnityEngine.Vector3>();
    /// <summary>
    /// Receives the result through ProcessManualBattleTurn in DoAction; it is replaced on each
    /// Activate.
    /// </summary>
    BtTurnState _turnStateObj; 

    /// <summary>
    /// Parsed copy of the selection info passed to Activate. Its actor/action/targets/target
    /// structure is the source of every button state, target list and actor cell. Deactivate drops
    /// it.
    /// </summary>
    XmlDocument _userSelInfoDoc = null;
    /// <summary>
    /// Hero whose turn it is, looked up by the actor iid in Activate. Its class type chooses the
    /// branch in every switch of the page.
    /// </summary>
    BtHero _actorHero = null;
    /// <summary>
    /// Heroes dimmed by the latest Refresh. BackActorsToOriginalParent paints them white again
    /// before the next Refresh and in Deactivate.
    /// </summary>
    List<UnityEngine.GameObject> _shadowGoList = new List<UnityEngine.GameObject>();
    /// <summary>
    /// Bone-animated objects switched off under dimmed heroes. Refresh fills this list through
    /// OffSmoothMovesObj, and the helper that clears _shadowGoList re-enables them.
    /// </summary>
    List<UnityEngine.GameObject> _offedSmoothMovesObjList = new List<UnityEngine.GameObject>();
    /// <summary>
    /// Same record for the battle background, filled once in Activate and reverted in Deactivate.
    /// It is kept apart so that the revert at the start of each Refresh does not turn background
    /// objects back on.
    /// </summary>
    List<UnityEngine.GameObject> _offedBgSmoothMovesObjList = new List<UnityEngine.GameObject>();

    /// <summary>
    /// Ghost frame built in Activate that shows the actor at half alpha. Refresh shows it at the
    /// cell the actor would act from when that cell differs from the current one. Deactivate
    /// destroys it.
    /// </summary>
    UnityEngine.GameObject _heroFrameGo = null;
    /// <summary>
    /// Hero model taken from the game manager's pool and placed inside the frame. Deactivate hands
    /// it back through GiveBackHeroModel.
    /// </summary>
    UnityEngine.GameObject _heroModelGo = null;

    UnityEngine.Vector3 _deselectedPortraitScale = new UnityEngine.Vector3(0.82978725f, 0.82978725f, 0.82978725f);

    /// <summary>
    /// Skill target names for which a supporter picks one target among several. For any other name,
    /// Refresh and DoAction treat the supporter's targets as one fixed group. Init fills the list.
    /// </summary>
    List<string> _supporterClassTargetSelectAvailableTargetStrList = new List<string>();

    public BtActionSelectPage()
    {
        
    }

    /// <summary>
    /// Sets the page up once. It fills the supporter target-name list, finds and hides the root,
    /// records the slot positions and registers OnClick with the game manager. Slots Hero_ActSel_0
    /// up to kUnitChunkMaxSize-1 must all exist under the root, or the position loop dereferences a
    /// missing transform.
    /// </summary>
    public void Init()
    {
        // Cleared first so that a second Init leaves no duplicate names in the list.
        _supporterClassTargetSelectAvailableTargetStrList.Clear();
        _supporterClassTargetSelectAvailableTargetStrList.Add("team front:1");
        _supporterClassTargetSelectAvailableTargetStrList.Add("team !player front:1");
        _supporterClassTargetSelectAvailableTargetStrList.Add("team most_damaged");

        _rootTr = Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/ActionSelect");
        // Hidden until Activate; Deactivate hides it again.
        _rootTr.gameObject.SetActive(false);

        for (int i = 0; i < BattleSetting.kUnitChunkMaxSize; ++i)
        {
            UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", i));            
            _selHeroPosList.Add(curHeroTr.position);
        }

        // From here on, OnClick receives the UI button clicks routed through the game manager.
        // That is why OnClick checks both _isActive and the clicked object's name.
        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
    }

    /// <summary>
    /// Undoes Init's registration and lookups. The per-activation fields (document, actor, frame,
    /// model) are left as they are.
    /// </summary>
    public void Uninit()
    {
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

        _selHeroPosList.Clear();
        _rootTr = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// Recursively tints a transform and all its descendants. It sets tk2d sprite colors, Spine
    /// skeleton colors and mesh vertex colors, and passes the color to the battle state renderer
    /// for each game object. With includeAplha false, only red, green and blue change on sprites
    /// and skeletons; this is how the page dims and restores objects without changing their
    /// transparency.
    /// </summary>
    public static void SetColor(UnityEngine.Transform tr, UnityEngine.Color color, bool includeAplha = true)
    {
        if (tr.GetComponent<tk2dSprite>() != null)
        {
            if (includeAplha)
            {
                tr.GetComponent<tk2dSprite>().color = color;
            }
            else
            {
                // Alpha-preserving path: the sprite's current color is read so that only its alpha
                // survives the change.
                UnityEngine.Color curColor = tr.GetComponent<tk2dSprite>().color;
                curColor.r = color.r;
                curColor.g = color.g;
                curColor.b = color.b;
                tr.GetComponent<tk2dSprite>().color = curColor;
            }            
        }

        if (tr.GetComponent<SkeletonAnimation>() != null)
        {
            SkeletonAnimation skelAni = tr.GetComponent<SkeletonAnimation>();
            // Skeleton channels are set one by one; alpha is written only when includeAplha is
            // true.
            skelAni.skeleton.r = color.r;
            skelAni.skeleton.g = color.g;
            skelAni.skeleton.b = color.b;
            if (includeAplha)
            {
                skelAni.skeleton.a = color.a;
            }            
        }

        if (tr.GetComponent<UnityEngine.MeshFilter>() != null)
        {
            UnityEngine.MeshFilter meshFilter = tr.GetComponent<UnityEngine.MeshFilter>();
            if (meshFilter.mesh != null)
            {
                // Every vertex gets the same color in both the float array and the 32-bit array.
                // Each 32-bit channel is the float times 255, truncated: 0.5 becomes 127 and 1.0
                // becomes 255. Unlike the sprite and skeleton paths, alpha is always written here,
                // whatever includeAplha says.
                UnityEngine.Color[] vertexColorArr = new UnityEngine.Color[meshFilter.mesh.vertices.Length];
                UnityEngine.Color32[] vertexColor32Arr = new UnityEngine.Color32[meshFilter.mesh.vertices.Length];
                for (int vertexIdx = 0; vertexIdx < meshFilter.mesh.vertices.Length; ++vertexIdx)
                {
                    vertexColorArr[vertexIdx] = color;
                    vertexColor32Arr[vertexIdx] = new UnityEngine.Color32((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255), (byte)(color.a * 255));
                }
                meshFilter.mesh.colors = vertexColorArr;
                meshFilter.mesh.colors32 = vertexColor32Arr;
            }
        }

        // Called for every node of the hierarchy, whether or not it has one of the tintable
        // components above.
        Pj1._battlePlayer._btStateRender.SetColor(tr.gameObject, color);

        // The recursion passes includeAplha down, so the whole subtree follows the same alpha
        // rule.
        for (int i = 0; i < tr.childCount; ++i)
        {
            UnityEngine.Transform childTr = tr.GetChild(i);
            SetColor(childTr, color, includeAplha);
        }
    }

    /// <summary>
    /// Walks a hierarchy and deactivates each object that has a SmoothMoves BoneAnimation and is
    /// currently active in the hierarchy. Each one is appended to offedGoList so that
    /// RevertSmoothMovesObj re-enables exactly those objects. Objects that were already inactive
    /// are not listed and so stay inactive after the revert.
    /// </summary>
    public static void OffSmoothMovesObj(UnityEngine.Transform tr, List<UnityEngine.GameObject> offedGoList)
    {
        if (tr.GetComponent<SmoothMoves.BoneAnimation>() != null && tr.gameObject.activeInHierarchy)
        {
            tr.gameObject.SetActive(false);
            offedGoList.Add(tr.gameObject);
        }

        // The recursion continues below an object it has just disabled. Its descendants are then
        // no longer active in the hierarchy, so nested bone objects are not recorded; re-enabling
        // the parent brings them back with it.
        for (int i = 0; i < tr.childCount; ++i)
        {
            UnityEngine.Transform childTr = tr.GetChild(i);
            OffSmoothMovesObj(childTr, offedGoList);
        }
    }

    /// <summary>
    /// Re-enables the recorded objects in the order they were disabled, then empties the list, so a
    /// second call does nothing.
    /// </summary>
    public static void RevertSmoothMovesObj(List<UnityEngine.GameObject> offedGoList)
    {
        foreach (UnityEngine.GameObject curGo in offedGoList)
        {
            curGo.SetActive(true);
        }
        offedGoList.Clear();
    }

    /// <summary>
    /// Opens the page for one actor. userSelectionInfo must be XML whose root holds an actor
    /// element with an iid attribute and action children, each with a skill_code and optional
    /// targets/target children. The steps are: darken the background, parse the document, decide
    /// from the actions which special and MP recovery buttons are enabled for the actor's class,
    /// build the ghost frame, apply the optional action order, then call Refresh.
    /// </summary>
    public void Activate(StringBuilder userSelectionInfo, BtTurnState turnStateObj)
    {
        Util.Print(userSelectionInfo);

        _isActive = true;
        _rootTr.gameObject.SetActive(true);
        // The background is darkened while each part keeps its alpha; Deactivate paints it white
        // the same way.
        SetColor(Pj1._battlePlayer._battleBgGo.transform, BattleSetting.kDarkForManualSelectionColor, false);
        // SmoothMoves bone objects under the background are switched off, not tinted, and
        // remembered in _offedBgSmoothMovesObjList so Deactivate can turn exactly
        // those back on.
        OffSmoothMovesObj(Pj1._battlePlayer._battleBgGo.transform, _offedBgSmoothMovesObjList);
        _turnStateObj = turnStateObj;

        _userSelInfoDoc = new XmlDocument();
        // With the XmlResolver set to null, LoadXml does not fetch external resources such as DTDs
        // or external entities referenced by the string.
        _userSelInfoDoc.XmlResolver = null;
        _userSelInfoDoc.LoadXml(userSelectionInfo.ToString());
        // The actor element and its iid attribute are required; if either is missing, the lines
        // below throw.
        XmlNode actorNode = _userSelInfoDoc.DocumentElement.SelectSingleNode("./actor");
        uint actorIid = Convert.ToUInt32(actorNode.Attributes["iid"].Value);
        // Heroes are looked up by the iid's decimal string, the same key Refresh uses for target
        // heroes.
        _actorHero = Pj1._battlePlayer.GetHero(actorIid.ToString());

        bool isSpecialActionAvailable = false;
        // A class type other than the four handled here leaves both button groups as they were,
        // and Refresh then asserts on it.
        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                {
                    // 탭 확인           
                    XmlNodeList actionSelections = _userSelInfoDoc.DocumentElement.SelectNodes("./actor/action");
                    // Warriors and thieves get two action nodes only when a special action is
                    // offered. The first node is then the special one and the second the normal
                    // one, matching the indices used in Refresh and GetSelectableTargetIidList.
                    if (actionSelections.Count == 2)
                    {
                        XmlNode action = actionSelections[0];
                        // The first of two actions must carry a real skill code. The actor's SP,
                        // taken from the sp attribute when present and otherwise from the hero,
                        // must be at least BtUtil.kMaxSp.
                        Util.Assert(action.Attributes["skill_code"].Value != "0", string.Empty); 
                        int currentSp = _actorHero._sp;
                        if (actorNode.Attributes["sp"] != null)
                        {
                            currentSp = Convert.ToInt32(actorNode.Attributes["sp"].Value);
                        }
                        Util.Assert(currentSp >= BtUtil.kMaxSp, string.Empty);                        
                        XmlNodeList targetNodes = action.SelectNodes("./targets/target");
                        // Even with two actions, the special button stays disabled when the
                        // special action lists no target.
                        if (targetNodes.Count > 0)
                        {
                            isSpecialActionAvailable = true;
                        }
                    }

                    // A usable special action hides the button's Disable sprite; Refresh then
                    // opens with the special action selected.
                    if (isSpecialActionAvailable == true)
                    {
                        _rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Disable").gameObject.SetActive(false);
                    }
                    else
                    {
                        _rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Disable").gameObject.SetActive(true);
                    }
                }
                break;
            case McrData.kClassType_Wizard:
            case McrData.kClassType_Supporter:
                {
                    // 탭 확인
                    bool isMpRecoveryActionAbailable = true;
                    // Each action is scanned. Any nonzero skill_code enables the magic skill
                    // button, and any is_mp_recovery equal to "0" disables the MP recovery button.
                    // An action without the is_mp_recovery attribute leaves recovery enabled, so a
                    // document with no such attributes always allows it.
                    XmlNodeList actionNodeList = _userSelInfoDoc.DocumentElement.SelectNodes("./actor/action");
                    foreach (XmlNode curActionNode in actionNodeList)
                    {
                        if (curActionNode.Attributes["skill_code"].Value != "0")
                        {
                            isSpecialActionAvailable = true;
                        }

                        if (curActionNode.Attributes["is_mp_recovery"] != null &&
                            curActionNode.Attributes["is_mp_recovery"].Value == "0")
                        {
                            isMpRecoveryActionAbailable = false;
                        }
                    }

                    // These Sprite_Disable states are what IsSpecialActionSelected, Refresh and
                    // OnClick later read as availability.
                    if (isSpecialActionAvailable == true)
                    {
                        _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Disable").gameObject.SetActive(false);
                    }
                    else
                    {
                        _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Disable").gameObject.SetActive(true);
                    }

                    if (isMpRecoveryActionAbailable == true)
                    {
                        _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.SetActive(false);
                    }
                    else
                    {
                        _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.SetActive(true);
                    }
                }
                break;
        }
                
        // Ghost frame: a fresh BattleHeroFrame with its boosting effect hidden. A pooled copy of
        // the actor's model is placed inside, drawn at half alpha with its animation stopped.
        _heroFrameGo = Util.CreateGameObject(ResourcesBundle.Load("Battle/BattleHeroFrame"), null, false);
        _heroFrameGo.GetComponent<UnityEngine.Transform>().FindChild("Fx/FXOBJ_Boosting").gameObject.SetActive(false);
        _heroModelGo = Pj1._gameMgr.PopHeroModel(_heroFrameGo.GetComponent<UnityEngine.Transform>().FindChild("Model").gameObject, _actorHero._heroCode.ToString(),
            false, false, false);
        SkeletonAnimation curSkelAni = _heroModelGo.transform.GetComponent<SkeletonAnimation>();
        curSkelAni.skeleton.a = 0.5f;
        Ani.Stop(curSkelAni);
        // Position and scale are copied from the actor, so the ghost faces the same way. It stays
        // hidden until Refresh finds a different actor cell.
        _heroFrameGo.transform.position = _actorHero._heroCmpt.transform.position;
        _heroFrameGo.transform.localScale = _actorHero._heroCmpt.transform.localScale;
        _heroFrameGo.SetActive(false);
        
        // The action_order element is optional; when present, its iid_list text goes unchanged to
        // the battle UI's turn-order display.
        XmlNode actionOrderNode = _userSelInfoDoc.DocumentElement.SelectSingleNode("./action_order");
        if (actionOrderNode != null)
        {
            string iidListText = actionOrderNode.Attributes["iid_list"].Value;            
            Pj1._battlePlayer._newBattleUi.ApplyActionOrder(iidListText);
        }
        
        // isSpecialActionAvailable also sets the opening choice. The special action is selected
        // when it is usable; otherwise the normal choice is selected, or MP recovery when that
        // button is enabled.
        Refresh(isSpecialActionAvailable);
    }

    /// <summary>
    /// Closes the page and releases what Activate and Refresh set up. In order, it hides the root,
    /// restores dimmed heroes, re-enables background bone objects, paints the background white,
    /// clears highlights and field marks, returns the model to the pool, destroys the frame and
    /// drops the document and actor. Every DoAction path ends by calling it.
    /// </summary>
    public void Deactivate()
    {
        _isActive = false;
        _rootTr.gameObject.SetActive(false);
        
        BackActorsToOriginalParent();       
        
        // Background bone objects come back before the repaint, and the repaint sets white rather
        // than any earlier tint.
        RevertSmoothMovesObj(_offedBgSmoothMovesObjList);
        SetColor(Pj1._battlePlayer._battleBgGo.transform, UnityEngine.Color.white, false);
        ClearActionSelectEffect();
        
        Pj1._gameMgr.GiveBackHeroModel(_heroModelGo);
        _heroModelGo = null;
        
        UnityEngine.Object.Destroy(_heroFrameGo);
        _heroFrameGo = null;

        // After this, Refresh, DoAction and GetSelectableTargetIidList must not run until the next
        // Activate, since they dereference the document and the actor.
        _userSelInfoDoc = null;
        _actorHero = null;
    }

    /// <summary>
    /// Per-frame hook. While the page is open and IsManualBattle returns 0, the choice is submitted
    /// at once with whatever Refresh preselected. DoAction ends with Deactivate, so this fires only
    /// once per activation.
    /// </summary>
    public void Update()
    {
        if (IsActive() == false)
        {
            return;
        }

        if (Pj1._battlePlayer.IsManualBattle() == 0)
        {
            DoAction();
        }
    }

    // helpers

    void ClearActionSelectEffect()
    {
        List<BtHero> heroList = Pj1._battlePlayer.GetHeroList();
        for (int i = 0; i < heroList.Count; ++i)
        {
            BtHero curHero = heroList[i];
            if (curHero._hp > 0)
            {
                curHero._btHeroUi.SetGaugeTurnHighlight(false);
                curHero._btHeroUi._heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(false);

                Ani.Play(curHero.GetHeroSkelAni(), HeroAction.kIdleAniName);
            }            
        }
        Pj1._battlePlayer._fieldMark.OffAll();
        Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.ClearActionTarget();
    }

    /// <summary>
    /// Undoes the dimming from the last Refresh. Each recorded hero is painted white with its alpha
    /// kept, the record is emptied, and the bone objects disabled under those heroes come back on.
    /// Refresh calls this first, so dimming never stacks across refreshes.
    /// </summary>
    void BackActorsToOriginalParent()
    {
        foreach (UnityEngine.GameObject curGo in _shadowGoList)
        {
            SetColor(curGo.transform, UnityEngine.Color.white, false);
        }
        _shadowGoList.Clear();

        RevertSmoothMovesObj(_offedSmoothMovesObjList);
    }

    /// <summary>
    /// Marks the cells a weapon type can attack from heroPos. atkDir of 1 or -1 mirrors every x
    /// offset, so the pattern opens toward the actor's facing side. Offsets are (x, y) cell steps,
    /// y offsets are applied in both directions, and no cell with an x offset behind the actor is
    /// marked. An unknown weapon type asserts and marks nothing.
    /// </summary>
    void OnFieldMarkAttackableCells(int armType, BtPos heroPos, int atkDir)
    {
        switch (armType)
        {
            // Sword and pole: the cell in front plus the cells directly above and below, three
            // cells.
            case BattleSetting.kWeaponType_Sword:
            case BattleSetting.kWeaponType_Pole:
                {
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 1), BattleSetting.kAtackableCellColor);
                }
                break;
            // Axe: the sword pattern plus both front diagonals, five cells.
            case BattleSetting.kWeaponType_Axe:
                {
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 1), BattleSetting.kAtackableCellColor);
                }
                break;
            // Spear and magic cap: every forward or vertical cell within two steps, counting x and
            // y steps together, eight cells. With atkDir 1 this reaches (2,0), (0,2) and (1,1).
            case BattleSetting.kWeaponType_Spear:
            case BattleSetting.kWeaponType_MagicCap:
                {
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 1), BattleSetting.kAtackableCellColor);
                }
                break;
            // Bow, staff and book: the same shape extended to three steps, fifteen cells. With
            // atkDir 1 it reaches (3,0), (0,3), (2,1) and (1,2).
            case BattleSetting.kWeaponType_Bow:
            case BattleSetting.kWeaponType_Staff:
            case BattleSetting.kWeaponType_Book:
                {
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 2), BattleSetting.kAtackableCellColor);
                }
                break;
            // Magic book: the three cells one step away, plus every forward or vertical cell
            // exactly three, four or five steps away, thirty cells in all. With atkDir 1 it
            // includes (5,0), (3,2) and (0,4). The ring two steps away is not in this list.
            case BattleSetting.kWeaponType_MagicBook:
                {
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 4, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -4), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 4), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 5, 0), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, -5), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(0, 5), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 4, -1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 4, 1), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, -4), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir, 4), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, -2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 3, 2), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, -3), BattleSetting.kAtackableCellColor);
                    Pj1._battlePlayer._fieldMark.OnMark(heroPos + new BtPos(atkDir * 2, 3), BattleSetting.kAtackableCellColor);                   
                }
                break;
            default:
                Util.Assert(false, string.Empty);
                break;
        }        
    }

    /// <summary>
    /// Returns the iids shown in the Hero_ActSel slots for the given mode, in slot order and capped
    /// at kUnitChunkMaxSize, so list index i is the slot index Refresh takes as selTargetIdx. It
    /// picks the action node by the same rules as Refresh: by position for warriors and thieves,
    /// and by skill code (0 or the hero's m_skill) for wizards and supporters. OnClick uses it to
    /// turn a clicked gauge's hero iid into a slot index.
    /// </summary>
    List<uint> GetSelectableTargetIidList(bool isSpecialAction)
    {
        uint unitActionSkillCode = 0;
        List<uint> selectableTargetIidList = new List<uint>();

        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                {
                    XmlNodeList actionNodeList = _userSelInfoDoc.DocumentElement.SelectNodes("./actor/action");
                    if (actionNodeList.Count > 0)
                    {
                        Util.Assert(actionNodeList.Count <= BattleSetting.kUnitActionSelectionMaxSize, string.Empty);
                        XmlNode curActionNode = actionNodeList[0];
                        // With two actions the first is the special one. With a single action,
                        // that node serves both modes.
                        if (actionNodeList.Count == 2)
                        {
                            if (isSpecialAction == true)
                            {
                                curActionNode = actionNodeList[0];
                            }
                            else
                            {
                                curActionNode = actionNodeList[1];
                            }
                        }

                        XmlNodeList targetNodeList = curActionNode.SelectNodes("./targets/target");
                        // Targets beyond the slot count are dropped; with no target, the list
                        // stays empty.
                        int targetUnitCellCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                        if (targetUnitCellCountMax > 0)
                        {
                            for (int i = 0; i < targetUnitCellCountMax; ++i)
                            {
                                XmlNode curTargetNode = targetNodeList[i];
                                uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);
                                selectableTargetIidList.Add(curHeroIid);
                            }
                        }
                    }
                }
                break;
            case McrData.kClassType_Wizard:
                {
                    // A normal wizard action is found by skill_code 0 and a special one by the
                    // hero's m_skill from db_hero. The matching action node must exist in the
                    // document.
                    if (isSpecialAction == true)
                    {
                        unitActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                    }
                    XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", unitActionSkillCode));
                    XmlNodeList targetNodeList = curActionNode.SelectNodes("./targets/target");
                    
                    int targetUnitCellCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                    if (targetUnitCellCountMax > 0)
                    {
                        for (int i = 0; i < targetUnitCellCountMax; ++i)
                        {
                            XmlNode curTargetNode = targetNodeList[i];
                            uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);
                            selectableTargetIidList.Add(curHeroIid);
                        }
                    }
                }
                break;
            case McrData.kClassType_Supporter:
                {
                    string curTargetSelectTargetName = string.Empty;
                    // For the normal supporter action the target name stays empty, which is never
                    // in the list, so the else branch below is taken.
                    if (isSpecialAction == true)
                    {
                        unitActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                        // The supporter's target name comes from the step-0 row of the skill table
                        // for this skill code; that row and its target attribute must exist.
                        curTargetSelectTargetName = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectSingleNode(string.Format("./res/table/row[@step='0'][@skill_code='{0}']", unitActionSkillCode)).Attributes["target"].Value;
                    }

                    XmlNode actionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", unitActionSkillCode));
                    XmlNodeList targetsNodeList = actionNode.SelectNodes("./targets");
                    
                    if (targetsNodeList.Count > 0)
                    {
                        // With a listed name, target nodes are read across all targets groups.
                        // Otherwise exactly one group is expected, and only its targets are read.
                        if (_supporterClassTargetSelectAvailableTargetStrList.Contains(curTargetSelectTargetName) == true)
                        {
                            XmlNodeList targetNodeList = actionNode.SelectNodes("./targets/target");                            
                            int selectableTargetCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                            for (int i = 0; i < selectableTargetCountMax; ++i)
                            {
                                XmlNode curTargetNode = targetNodeList[i];
                                uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);
                                selectableTargetIidList.Add(curHeroIid);
                            }
                        }
                        else
                        {
                            Util.Assert(targetsNodeList.Count == 1, string.Empty);
                            XmlNodeList targetNodeList = targetsNodeList[0].SelectNodes("./target");
                            int targetsChunkCount = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                            if (targetsChunkCount > 0)
                            {
                                for (int i = 0; i < targetsChunkCount; ++i)
                                {
                                    XmlNode curTargetNode = targetNodeList[i];
                                    uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);
                                    selectableTargetIidList.Add(curHeroIid);
                                }
                            }
                        }                        
                    }
                }
                break;
            default:
                Util.Assert(false, string.Empty);
                break;
        }

        return selectableTargetIidList;
    }

    /// <summary>
    /// Redraws the whole page for one mode and one chosen target slot (slot 0 by default). It
    /// restores earlier dimming, switches the class's button panel and select sprites, fills and
    /// positions the target slots, places the ghost frame, shows skill info, marks attackable,
    /// skill-range and selected cells, and dims every hero that is not the actor, the frame or a
    /// listed target. A selTargetIdx past the last slot leaves no target chosen, so no skill range
    /// and no selected cell are drawn.
    /// </summary>
    void Refresh(bool isSpecialAction, int selTargetIdx = 0)
    {
        // Must run before this refresh dims anything, so _shadowGoList and the bone-object list
        // describe only this refresh.
        BackActorsToOriginalParent();
        List<UnityEngine.GameObject> selTargetGoList = new List<UnityEngine.GameObject>();

        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                {
                    // Warriors and thieves use only Type1. The select sprites set here are the
                    // stored mode that IsSpecialActionSelected later reads.
                    _rootTr.Find("Type1").gameObject.SetActive(true);
                    _rootTr.Find("Type2").gameObject.SetActive(false);

                    if (isSpecialAction == true)
                    {
                        _rootTr.Find("Type1/Bn_Action_Normal/Sprite_Select").gameObject.SetActive(false);
                        _rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Select").gameObject.SetActive(true);
                    }
                    else
                    {
                        _rootTr.Find("Type1/Bn_Action_Normal/Sprite_Select").gameObject.SetActive(true);
                        _rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Select").gameObject.SetActive(false);
                    }

                    // 공통
                    for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                    {
                        UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                        curHeroTr.gameObject.SetActive(false);
                    }

                    // This also removes the previous refresh's field marks before new ones are
                    // drawn.
                    ClearActionSelectEffect();
                    _actorHero._btHeroUi.SetGaugeTurnHighlight(true);
                    // The actor and its ghost frame are never dimmed; targets join this list as
                    // slots are filled.
                    selTargetGoList.Add(_actorHero._heroCmpt.gameObject);
                    selTargetGoList.Add(_heroFrameGo);

                    uint curActionSkillCode = 0;
                    BtHero selectedHero = null;
                    // actorSelPos starts at the actor's cell. It is replaced by the
                    // actor_x/actor_y of the chosen target's targets element, which is the cell
                    // the actor would act from.
                    BtPos actorSelPos = _actorHero.GetPos();
                    List<BtPos> selectedTargetPosList = new List<BtPos>();

                    XmlNodeList actionNodeList = _userSelInfoDoc.DocumentElement.SelectNodes("./actor/action");
                    if (actionNodeList.Count > 0)
                    {
                        Util.Assert(actionNodeList.Count <= BattleSetting.kUnitActionSelectionMaxSize, string.Empty);
                        XmlNode curActionNode = actionNodeList[0];
                        if (actionNodeList.Count == 2)
                        {
                            if (isSpecialAction == true)
                            {
                                curActionNode = actionNodeList[0];

                                // The special action's skill_code must equal the hero's u_skill in
                                // db_hero. In normal mode curActionSkillCode stays 0, which later
                                // hides the skill info and skips range drawing.
                                curActionSkillCode = Convert.ToUInt32(curActionNode.Attributes["skill_code"].Value);
                                uint dbHeroUSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "u_skill");
                                Util.Assert(curActionSkillCode == dbHeroUSkillCode, 
                                    string.Format("_actorHero._heroCode({0}) curActionSkillCode({1}), dbHeroUSkillCode({2})", _actorHero._heroCode,curActionSkillCode,dbHeroUSkillCode));
                            }
                            else
                            {
                                curActionNode = actionNodeList[1];
                            }
                        }

                        // Slot i shows target node i, and the slots are right-aligned. With a
                        // maximum of 3 slots and 2 targets, slot 0 takes stored position 1 and
                        // slot 1 takes position 2.
                        XmlNodeList targetNodeList = curActionNode.SelectNodes("./targets/target");
                        int targetUnitCellCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                        if (targetUnitCellCountMax > 0)
                        {
                            for (int i = 0; i < targetUnitCellCountMax; ++i)
                            {
                                XmlNode curTargetNode = targetNodeList[i];
                                uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);

                                BtHero curHero = Pj1._battlePlayer.GetHero(curHeroIid.ToString());
                                selTargetGoList.Add(curHero._heroCmpt.gameObject);

                                UnityEngine.Transform curUiTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", i));
                                curUiTr.gameObject.SetActive(true);
                                curUiTr.position = _selHeroPosList[BattleSetting.kUnitChunkMaxSize - targetUnitCellCountMax + i];

                                Util.SetHeroThumb(curUiTr.Find("Sprite_Hero").GetComponent<UITexture>(), curHero._heroCode, false);
                                curUiTr.Find("Sprite_Select").gameObject.SetActive(false);

                                // The chosen slot gets the select sprite and full scale. Its hero
                                // gets the target sprite, the turn-order mark and a looping
                                // Idle_Defender animation, and its cell is kept for the
                                // selected-cell mark.
                                if (i == selTargetIdx)
                                {
                                    selectedHero = curHero;
                                    curUiTr.Find("Sprite_Select").gameObject.SetActive(true);
                                    curUiTr.localScale = UnityEngine.Vector3.one;
                                    selectedTargetPosList.Add(curHero.GetPos());

                                    curHero._btHeroUi._heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(true);
                                    Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.SetActionTarget(curHeroIid);
                                    Ani.PlayLoop(curHero.GetHeroSkelAni(), "Idle_Defender");

                                    // The chosen target's parent targets element carries the
                                    // actor's acting cell; both attributes must exist.
                                    actorSelPos._x = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_x"].Value);
                                    actorSelPos._y = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_y"].Value);
                                }

                                // A slot's x scale is mirrored when its sign disagrees with the
                                // hero's facing, so a hero with negative _resDirection gets a
                                // negative x scale. Unchosen slots enter this check with whatever
                                // scale earlier refreshes left them.
                                if ((curHero._resDirection < 0.0f) != (curUiTr.localScale.x < 0.0f))
                                {
                                    UnityEngine.Vector3 inverseScale = curUiTr.localScale;
                                    inverseScale.x *= -1;
                                    curUiTr.localScale = inverseScale;
                                }
                            }
                        }
                        else
                        {
                            // When there is no target, a single targets element can still move the
                            // actor cell. With zero or several such elements, the actor stays
                            // where it is.
                            XmlNodeList targetsNodeList = curActionNode.SelectNodes("./targets");
                            if (targetsNodeList.Count == 1)
                            {
                                actorSelPos._x = Convert.ToInt32(targetsNodeList[0].Attributes["actor_x"].Value);
                                actorSelPos._y = Convert.ToInt32(targetsNodeList[0].Attributes["actor_y"].Value);
                            }
                        }
                    }

                    // The ghost frame appears only when the actor would act from another cell, and
                    // it is placed at that cell's screen position.
                    if (actorSelPos != _actorHero.GetPos())
                    {
                        _heroFrameGo.SetActive(true);
                        _heroFrameGo.transform.position = Util.GetScrPos(actorSelPos);
                    }
                    else
                    {
                        _heroFrameGo.SetActive(false);
                    }

                    ShowSkillInfo(curActionSkillCode);

                    {
                        // Facing is 1 when _resDirection is positive and -1 otherwise, including
                        // when it is zero.
                        int actorDir = _actorHero._resDirection > 0.0f ? 1 : -1;
                        int weaponType = TableData.GetInt("db_hero", _actorHero._heroCode.ToString(), "arm_type");
                        OnFieldMarkAttackableCells(weaponType, actorSelPos, actorDir);
                    }

                    // Skill range is drawn only around a chosen target, and only for a real skill
                    // code.
                    if (selectedHero != null)
                    {
                        if (curActionSkillCode != 0)
                        {
                            // Every skill table row for this code can add cells; rows whose
                            // skill_range is 0 add none.
                            XmlNodeList skillRangeNodeList = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectNodes(string.Format("./res/table/row[@skill_code='{0}']", curActionSkillCode));
                            Util.Assert(skillRangeNodeList.Count > 0, string.Empty);
                            foreach (XmlNode curSkillRangeNode in skillRangeNodeList)
                            {
                                int skillRange = Convert.ToInt32(curSkillRangeNode.Attributes["skill_range"].Value);
                                if (skillRange == 0)
                                {
                                    continue;
                                }

                                
                                // skill_range is a bit mask tested against every cell of the 7 by
                                // 3 grid. dx and dy are measured from the selected target, and dir
                                // is the actor's facing. Cells more than 4 columns from the target
                                // are skipped.
                                int heroDir = _actorHero._resDirection > 0.0f ? 1 : -1;
                                BtPos targetPos = selectedHero.GetPos();
                                int target_pos_x = targetPos._x;
                                int target_idx_y = targetPos._y;
                                for (int yPos = 0; yPos < 3; ++yPos)
                                {
                                    for (int xPos = 0; xPos < 7; ++xPos)
                                    {
                                        int targetDiff_x = xPos - target_pos_x;
                                        int targetDiff_y = yPos - target_idx_y;
                                        if (Math.Abs(targetDiff_x) > 4)
                                        {
                                            continue;
                                        }

                                        // Side bit: 15 when dx*dir >= 0 and dy >= 0; 16 when
                                        // dx*dir < 0 and dy >= 0; 17 when dx*dir < 0 and dy < 0;
                                        // 18 when dx*dir >= 0 and dy < 0. The target's own column
                                        // counts as the dx*dir >= 0 side.
                                        int linkBitIdx = 0;
                                        if (targetDiff_x * heroDir < 0)
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 17;
                                            }
                                            else
                                            {
                                                linkBitIdx = 16;
                                            }
                                        }
                                        else
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 18;
                                            }
                                            else
                                            {
                                                linkBitIdx = 15;
                                            }
                                        }
                                        // The size bit is |dy|*5 + 4 - |dx|, which lies between 0
                                        // and 14 and so never overlaps the side bits. The target's
                                        // own cell is bit 4, a cell two columns away in the same
                                        // row is bit 2, and a cell one row away in the same column
                                        // is bit 9.
                                        int sizeBitIdx = Math.Abs(targetDiff_y) * 5 + 4 - Math.Abs(targetDiff_x);

                                        int linkBit = 1 << linkBitIdx;
                                        int sizeBit = 1 << sizeBitIdx;
                                        // A cell is marked only when both its side bit and its
                                        // size bit are set. For example, a mask with bits 15 and 4
                                        // set marks only the target's own cell.
                                        if ((skillRange & linkBit) != 0)
                                        {
                                            if ((skillRange & sizeBit) != 0)
                                            {
                                                Pj1._battlePlayer._fieldMark.OnMark(new BtPos(xPos, yPos), BattleSetting.kSkillRangeCellColor);                                                
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                    // Selected target cells are marked after the attackable and skill-range marks.
                    for (int i = 0; i < selectedTargetPosList.Count; ++i)
                    {
                        Pj1._battlePlayer._fieldMark.OnMark(selectedTargetPosList[i], BattleSetting.kSelectedTargetCellColor);
                    }
                    
                    // Every hero not in selTargetGoList, whatever its HP, is darkened with its
                    // alpha kept, loses its active bone objects and is recorded for restoration.
                    List<BtHero> heroList = Pj1._battlePlayer.GetHeroList();
                    foreach (BtHero curHero in heroList)
                    {
                        UnityEngine.GameObject curGo = curHero._heroCmpt.gameObject;
                        if (selTargetGoList.Contains(curGo) == false)
                        {
                            SetColor(curGo.transform, BattleSetting.kDarkForManualSelectionColor, false);
                            OffSmoothMovesObj(curGo.transform, _offedSmoothMovesObjList);
                            _shadowGoList.Add(curGo);
                        }
                    }
                }
                break;
            // Wizards share the Type2 panel with supporters. Both select sprites are cleared
            // first. In normal mode, MP recovery is selected only when its disable sprite is
            // hidden, so with recovery disabled and no special action, nothing is selected and
            // DoAction still sends skill code 0.
            case McrData.kClassType_Wizard:
                {
                    _rootTr.Find("Type1").gameObject.SetActive(false);
                    _rootTr.Find("Type2").gameObject.SetActive(true);
                    _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Select").gameObject.SetActive(false);
                    _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.SetActive(false);

                    if (isSpecialAction == true)
                    {
                        _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.SetActive(true);
                    }
                    else
                    {
                        if (_rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.activeInHierarchy == false)
                        {
                            _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Select").gameObject.SetActive(true);
                        }
                    }

                    for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                    {
                        UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                        curHeroTr.gameObject.SetActive(false);
                    }

                    ClearActionSelectEffect();
                    _actorHero._btHeroUi.SetGaugeTurnHighlight(true);
                    selTargetGoList.Add(_actorHero._heroCmpt.gameObject);
                    selTargetGoList.Add(_heroFrameGo);
                                        
                    uint curActionSkillCode = 0;
                    BtHero selectedHero = null;
                    BtPos actorSelPos = _actorHero.GetPos();
                    List<BtPos> selectedTargetPosList = new List<BtPos>();

                    // The action is looked up by skill code: 0 for the normal choice, the hero's
                    // m_skill for the special one. That node must exist in the document.
                    if (isSpecialAction == true)
                    {
                        curActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                    }

                    XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", curActionSkillCode));
                    XmlNodeList targetNodeList = curActionNode.SelectNodes("./targets/target");
                    // Slot filling, target highlighting, facing flips and the actor cell follow
                    // the same rules as the warrior branch.
                    int targetUnitCellCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                    if (targetUnitCellCountMax > 0)
                    {
                        for (int i = 0; i < targetUnitCellCountMax; ++i)
                        {
                            XmlNode curTargetNode = targetNodeList[i];
                            uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);
                            
                            BtHero curHero = Pj1._battlePlayer.GetHero(curHeroIid.ToString());
                            selTargetGoList.Add(curHero._heroCmpt.gameObject);
                            
                            UnityEngine.Transform curUiTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", i));
                            curUiTr.gameObject.SetActive(true);
                            curUiTr.position = _selHeroPosList[BattleSetting.kUnitChunkMaxSize - targetUnitCellCountMax + i];
                            
                            Util.SetHeroThumb(curUiTr.Find("Sprite_Hero").GetComponent<UITexture>(), curHero._heroCode, false);
                            curUiTr.Find("Sprite_Select").gameObject.SetActive(false);
                            
                            if (i == selTargetIdx)
                            {
                                selectedHero = curHero;
                                curUiTr.Find("Sprite_Select").gameObject.SetActive(true);
                                curUiTr.localScale = UnityEngine.Vector3.one;
                                selectedTargetPosList.Add(curHero.GetPos());

                                curHero._btHeroUi._heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(true);
                                Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.SetActionTarget(curHeroIid);
                                Ani.PlayLoop(curHero.GetHeroSkelAni(), "Idle_Defender");
                                
                                actorSelPos._x = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_x"].Value);
                                actorSelPos._y = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_y"].Value);
                            }
                            
                            if ((curHero._resDirection < 0.0f) != (curUiTr.localScale.x < 0.0f))
                            {
                                UnityEngine.Vector3 inverseScale = curUiTr.localScale;
                                inverseScale.x *= -1;
                                curUiTr.localScale = inverseScale;
                            }
                        }
                    }
                    else
                    {
                        XmlNodeList targetsNodeList = curActionNode.SelectNodes("./targets");
                        if (targetsNodeList.Count == 1)
                        {
                            actorSelPos._x = Convert.ToInt32(targetsNodeList[0].Attributes["actor_x"].Value);
                            actorSelPos._y = Convert.ToInt32(targetsNodeList[0].Attributes["actor_y"].Value);
                        }
                    }
                    
                    if (actorSelPos != _actorHero.GetPos())
                    {
                        _heroFrameGo.SetActive(true);
                        _heroFrameGo.transform.position = Util.GetScrPos(actorSelPos);
                    }
                    else
                    {
                        _heroFrameGo.SetActive(false);
                    }

                    // Code 0 shows the MP recovery entry instead of hiding the panel, so the
                    // normal choice still gets an info text when that skill exists in db_skill.
                    if (curActionSkillCode == 0)
                    {
                        ShowSkillInfo(kMpRecoverySkillCode);
                    }
                    else
                    {
                        ShowSkillInfo(curActionSkillCode);
                    }

                    {
                        int actorDir = _actorHero._resDirection > 0.0f ? 1 : -1;
                        int weaponType = TableData.GetInt("db_hero", _actorHero._heroCode.ToString(), "arm_type");
                        OnFieldMarkAttackableCells(weaponType, actorSelPos, actorDir);
                    }

                    // Range drawing uses the same mask layout as the warrior branch.
                    if (selectedHero != null)
                    {
                        if (curActionSkillCode != 0)
                        {
                            XmlNodeList skillRangeNodeList = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectNodes(string.Format("./res/table/row[@skill_code='{0}']", curActionSkillCode));
                            Util.Assert(skillRangeNodeList.Count > 0, string.Empty);
                            foreach (XmlNode curSkillRangeNode in skillRangeNodeList)
                            {
                                int skillRange = Convert.ToInt32(curSkillRangeNode.Attributes["skill_range"].Value);
                                if (skillRange == 0)
                                {
                                    continue;
                                }


                                int heroDir = _actorHero._resDirection > 0.0f ? 1 : -1;
                                BtPos targetPos = selectedHero.GetPos();
                                int target_pos_x = targetPos._x;
                                int target_idx_y = targetPos._y;
                                for (int yPos = 0; yPos < 3; ++yPos)
                                {
                                    for (int xPos = 0; xPos < 7; ++xPos)
                                    {
                                        int targetDiff_x = xPos - target_pos_x;
                                        int targetDiff_y = yPos - target_idx_y;
                                        if (Math.Abs(targetDiff_x) > 4)
                                        {
                                            continue;
                                        }

                                        int linkBitIdx = 0;
                                        if (targetDiff_x * heroDir < 0)
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 17;
                                            }
                                            else
                                            {
                                                linkBitIdx = 16;
                                            }
                                        }
                                        else
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 18;
                                            }
                                            else
                                            {
                                                linkBitIdx = 15;
                                            }
                                        }
                                        int sizeBitIdx = Math.Abs(targetDiff_y) * 5 + 4 - Math.Abs(targetDiff_x);

                                        int linkBit = 1 << linkBitIdx;
                                        int sizeBit = 1 << sizeBitIdx;
                                        if ((skillRange & linkBit) != 0)
                                        {
                                            if ((skillRange & sizeBit) != 0)
                                            {
                                                Pj1._battlePlayer._fieldMark.OnMark(new BtPos(xPos, yPos), BattleSetting.kSkillRangeCellColor);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    for (int i = 0; i < selectedTargetPosList.Count; ++i)
                    {
                        Pj1._battlePlayer._fieldMark.OnMark(selectedTargetPosList[i], BattleSetting.kSelectedTargetCellColor);
                    }

                    List<BtHero> heroList = Pj1._battlePlayer.GetHeroList();
                    foreach (BtHero curHero in heroList)
                    {
                        UnityEngine.GameObject curGo = curHero._heroCmpt.gameObject;
                        if (selTargetGoList.Contains(curGo) == false)
                        {
                            SetColor(curGo.transform, BattleSetting.kDarkForManualSelectionColor, false);
                            OffSmoothMovesObj(curGo.transform, _offedSmoothMovesObjList);
                            _shadowGoList.Add(curGo);
                        }
                    }
                }
                break;
            // Supporters reuse the wizard button logic but have two target modes, chosen by the
            // skill's step-0 target name. Listed names let the player choose one target slot. Any
            // other name, including the empty name of the normal action, shows every target of the
            // single group as selected.
            case McrData.kClassType_Supporter:
                {
                    _rootTr.Find("Type1").gameObject.SetActive(false);
                    _rootTr.Find("Type2").gameObject.SetActive(true);
                    _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Select").gameObject.SetActive(false);
                    _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.SetActive(false);

                    if (isSpecialAction == true)
                    {
                        _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.SetActive(true);
                    }
                    else
                    {
                        if (_rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.activeInHierarchy == false)
                        {
                            _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Select").gameObject.SetActive(true);
                        }
                    }


                    for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                    {
                        UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                        curHeroTr.gameObject.SetActive(false);
                    }

                    ClearActionSelectEffect();
                    _actorHero._btHeroUi.SetGaugeTurnHighlight(true);
                    selTargetGoList.Add(_actorHero._heroCmpt.gameObject);
                    selTargetGoList.Add(_heroFrameGo);

                    uint curActionSkillCode = 0;
                    string curTargetSelectTargetName = string.Empty;
                    BtHero selectedHero = null;
                    BtPos actorSelPos = _actorHero.GetPos();
                    List<BtPos> selectedTargetPosList = new List<BtPos>();

                    if (isSpecialAction == true)
                    {
                        curActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                        curTargetSelectTargetName = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectSingleNode(string.Format("./res/table/row[@step='0'][@skill_code='{0}']", curActionSkillCode)).Attributes["target"].Value;
                    }

                    // Lookup uses skill code 0 for the normal action and m_skill for the special
                    // one, as in the wizard branch.
                    XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", curActionSkillCode));
                    // With at least one targets element, the actor cell is first taken from the
                    // first element; a chosen target may then override it. With none, the actor
                    // cell is unchanged and no slot is filled.
                    XmlNodeList targetsNodeList = curActionNode.SelectNodes("./targets");
                    if (targetsNodeList.Count > 0)
                    {
                        XmlNode targetsNode = targetsNodeList[0];
                        actorSelPos._x = Convert.ToInt32(targetsNode.Attributes["actor_x"].Value);
                        actorSelPos._y = Convert.ToInt32(targetsNode.Attributes["actor_y"].Value);

                        if (_supporterClassTargetSelectAvailableTargetStrList.Contains(curTargetSelectTargetName) == true)
                        {                            
                            XmlNodeList targetNodeList = curActionNode.SelectNodes("./targets/target");
                            int targetUnitCellCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);
                            
                            for (int i = 0; i < targetUnitCellCountMax; ++i)
                            {
                                XmlNode curTargetNode = targetNodeList[i];
                                uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);

                                BtHero curHero = Pj1._battlePlayer.GetHero(curHeroIid.ToString());
                                selTargetGoList.Add(curHero._heroCmpt.gameObject);

                                UnityEngine.Transform curUiTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", i));
                                curUiTr.gameObject.SetActive(true);
                                curUiTr.position = _selHeroPosList[BattleSetting.kUnitChunkMaxSize - targetUnitCellCountMax + i];

                                Util.SetHeroThumb(curUiTr.Find("Sprite_Hero").GetComponent<UITexture>(), curHero._heroCode, false);
                                curUiTr.Find("Sprite_Select").gameObject.SetActive(false);

                                if (i == selTargetIdx)
                                {
                                    selectedHero = curHero;
                                    curUiTr.Find("Sprite_Select").gameObject.SetActive(true);
                                    curUiTr.localScale = UnityEngine.Vector3.one;
                                    selectedTargetPosList.Add(curHero.GetPos());

                                    curHero._btHeroUi._heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(true);
                                    Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.SetActionTarget(curHeroIid);
                                    Ani.PlayLoop(curHero.GetHeroSkelAni(), "Idle_Defender");

                                    actorSelPos._x = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_x"].Value);
                                    actorSelPos._y = Convert.ToInt32(curTargetNode.ParentNode.Attributes["actor_y"].Value);
                                }

                                if ((curHero._resDirection < 0.0f) != (curUiTr.localScale.x < 0.0f))
                                {
                                    UnityEngine.Vector3 inverseScale = curUiTr.localScale;
                                    inverseScale.x *= -1;
                                    curUiTr.localScale = inverseScale;
                                }
                            }
                        }
                        else
                        {
                            // Fixed-group mode: every target slot is shown selected and its cell
                            // is marked, while selectedHero stays null, so no skill range is
                            // drawn.
                            Util.Assert(targetsNodeList.Count == 1, string.Empty);
                            XmlNodeList targetNodeList = targetsNodeList[0].SelectNodes("./target");
                            int targetUnitNodeCountMax = Math.Min(targetNodeList.Count, BattleSetting.kUnitChunkMaxSize);

                            if (targetUnitNodeCountMax > 0)
                            {
                                for (int i = 0; i < targetUnitNodeCountMax; ++i)
                                {
                                    XmlNode curTargetNode = targetNodeList[i];
                                    uint curHeroIid = Convert.ToUInt32(curTargetNode.Attributes["iid"].Value);

                                    BtHero curHero = Pj1._battlePlayer.GetHero(curHeroIid.ToString());
                                    selTargetGoList.Add(curHero._heroCmpt.gameObject);

                                    UnityEngine.Transform curUiTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", i));
                                    curUiTr.gameObject.SetActive(true);
                                    curUiTr.position = _selHeroPosList[BattleSetting.kUnitChunkMaxSize - targetUnitNodeCountMax + i];

                                    Util.SetHeroThumb(curUiTr.Find("Sprite_Hero").GetComponent<UITexture>(), curHero._heroCode, false);
                                    curUiTr.Find("Sprite_Select").gameObject.SetActive(false);

                                    curUiTr.Find("Sprite_Select").gameObject.SetActive(true);
                                    curUiTr.localScale = UnityEngine.Vector3.one;
                                    selectedTargetPosList.Add(curHero.GetPos());

                                    // Only targets facing a different way from the actor get the
                                    // target sprite, the turn-order mark and the Idle_Defender
                                    // animation.
                                    if ((curHero._resDirection > 0.0f) != (_actorHero._resDirection > 0.0f))
                                    {
                                        curHero._btHeroUi._heroUiGo.transform.Find("Sprite_Target").gameObject.SetActive(true);
                                        Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.SetActionTarget(curHeroIid);
                                        Ani.PlayLoop(curHero.GetHeroSkelAni(), "Idle_Defender");
                                    }                                    

                                    if ((curHero._resDirection < 0.0f) != (curUiTr.localScale.x < 0.0f))
                                    {
                                        UnityEngine.Vector3 inverseScale = curUiTr.localScale;
                                        inverseScale.x *= -1;
                                        curUiTr.localScale = inverseScale;
                                    }
                                }
                            }
                        }
                    }

                    if (actorSelPos != _actorHero.GetPos())
                    {
                        _heroFrameGo.SetActive(true);
                        _heroFrameGo.transform.position = Util.GetScrPos(actorSelPos);
                    }
                    else
                    {
                        _heroFrameGo.SetActive(false);
                    }

                    // Unlike the warrior and wizard branches, this branch marks no attackable
                    // cells for the weapon.
                    if (curActionSkillCode == 0)
                    {
                        ShowSkillInfo(kMpRecoverySkillCode);
                    }
                    else
                    {
                        ShowSkillInfo(curActionSkillCode);
                    }                    

                    if (selectedHero != null)
                    {
                        if (curActionSkillCode != 0)
                        {
                            XmlNodeList skillRangeNodeList = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectNodes(string.Format("./res/table/row[@skill_code='{0}']", curActionSkillCode));
                            Util.Assert(skillRangeNodeList.Count > 0, string.Empty);
                            foreach (XmlNode curSkillRangeNode in skillRangeNodeList)
                            {
                                int skillRange = Convert.ToInt32(curSkillRangeNode.Attributes["skill_range"].Value);
                                if (skillRange == 0)
                                {
                                    continue;
                                }


                                int heroDir = _actorHero._resDirection > 0.0f ? 1 : -1;
                                BtPos targetPos = selectedHero.GetPos();
                                int target_pos_x = targetPos._x;
                                int target_idx_y = targetPos._y;
                                for (int yPos = 0; yPos < 3; ++yPos)
                                {
                                    for (int xPos = 0; xPos < 7; ++xPos)
                                    {
                                        int targetDiff_x = xPos - target_pos_x;
                                        int targetDiff_y = yPos - target_idx_y;
                                        if (Math.Abs(targetDiff_x) > 4)
                                        {
                                            continue;
                                        }

                                        int linkBitIdx = 0;
                                        if (targetDiff_x * heroDir < 0)
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 17;
                                            }
                                            else
                                            {
                                                linkBitIdx = 16;
                                            }
                                        }
                                        else
                                        {
                                            if (targetDiff_y < 0)
                                            {
                                                linkBitIdx = 18;
                                            }
                                            else
                                            {
                                                linkBitIdx = 15;
                                            }
                                        }
                                        int sizeBitIdx = Math.Abs(targetDiff_y) * 5 + 4 - Math.Abs(targetDiff_x);

                                        int linkBit = 1 << linkBitIdx;
                                        int sizeBit = 1 << sizeBitIdx;
                                        if ((skillRange & linkBit) != 0)
                                        {
                                            if ((skillRange & sizeBit) != 0)
                                            {
                                                Pj1._battlePlayer._fieldMark.OnMark(new BtPos(xPos, yPos), BattleSetting.kSkillRangeCellColor);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    for (int i = 0; i < selectedTargetPosList.Count; ++i)
                    {
                        // Supporter selections use their own selected-cell color.
                        Pj1._battlePlayer._fieldMark.OnMark(selectedTargetPosList[i], BattleSetting.kSelectedTargetCellColor_Supporter);
                    }

                    List<BtHero> heroList = Pj1._battlePlayer.GetHeroList();
                    foreach (BtHero curHero in heroList)
                    {
                        UnityEngine.GameObject curGo = curHero._heroCmpt.gameObject;
                        if (selTargetGoList.Contains(curGo) == false)
                        {
                            SetColor(curGo.transform, BattleSetting.kDarkForManualSelectionColor, false);
                            OffSmoothMovesObj(curGo.transform, _offedSmoothMovesObjList);
                            _shadowGoList.Add(curGo);
                        }
                    }
                }
                break; 
            default:
                Util.Assert(false, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Returns the class's special skill code from db_hero: u_skill for warriors and thieves,
    /// m_skill for wizards and supporters. Other classes assert and get 0. OnClick uses it to show
    /// a special button's skill info even while that button is disabled.
    /// </summary>
    uint GetSkillCode()
    {
        uint curActionSkillCode = 0;
        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                curActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "u_skill");
                break;
            case McrData.kClassType_Wizard:
            case McrData.kClassType_Supporter:
                curActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                break;
            default:
                Util.Assert(false, string.Empty);
                break;            
        }
        return curActionSkillCode;
    }

    /// <summary>
    /// Shows or hides the skill info box. Code 0 hides it. A code found in db_skill shows its name
    /// and color-formatted description and resizes the box. Any other code may only be
    /// kMpRecoverySkillCode, and it also hides the box.
    /// </summary>
    void ShowSkillInfo(uint curActionSkillCode)
    {
        if (curActionSkillCode != 0)
        {
            if (TableData.IsExist("db_skill", curActionSkillCode.ToString()))
            {
                _rootTr.Find("SkillInfo").gameObject.SetActive(true);

                UISprite bgSprite = _rootTr.Find("SkillInfo/Sprite_Bg").GetComponent<UISprite>();
                UILabel nameLabel = _rootTr.Find("SkillInfo/Label_SkillName").GetComponent<UILabel>();
                UILabel descLabel = _rootTr.Find("SkillInfo/Label_SkillDesc").GetComponent<UILabel>();

                nameLabel.text = TableData.GetStr("db_skill", curActionSkillCode.ToString(), "name");
                descLabel.text = BattleUi.MakeNGUIColorText(TableData.GetStr("db_skill", curActionSkillCode.ToString(), "desc"));

                // The name label sits 10 units above the top of the description (its y plus its
                // height), and the background spans both labels plus 50. For example, with
                // description y -20, description height 40 and name height 20, the name moves to y
                // 30 and the background height becomes 110.
                nameLabel.transform.localPosition = new UnityEngine.Vector3(nameLabel.transform.localPosition.x, descLabel.transform.localPosition.y + descLabel.height + 10.0f, nameLabel.transform.localPosition.z);
                bgSprite.height = nameLabel.height + descLabel.height + 50;
            }
            else
            {
                Util.Assert(curActionSkillCode == kMpRecoverySkillCode, string.Empty);
                _rootTr.Find("SkillInfo").gameObject.SetActive(false);
            }
        }
        else
        {
            _rootTr.Find("SkillInfo").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the chosen mode back from the UI: true only when the class's special button is both
    /// enabled (its disable sprite is not active) and selected. activeInHierarchy also requires the
    /// root and the class panel to be active, so this returns false while the page is hidden.
    /// Unknown classes return false.
    /// </summary>
    bool IsSpecialActionSelected()
    {
        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                {
                    if ((_rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Disable").gameObject.activeInHierarchy == false) &&
                        (_rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Select").gameObject.activeInHierarchy == true))
                    {
                        return true;
                    }
                }
                break;
            case McrData.kClassType_Wizard:
            case McrData.kClassType_Supporter:
                {
                    if ((_rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Disable").gameObject.activeInHierarchy == false) &&
                        (_rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.activeInHierarchy == true))
                    {
                        return true;
                    }
                }
                break;            
        }
        return false;
    }

    /// <summary>
    /// Builds the result document from the current UI state: user_selection with turn_count, then
    /// actor with iid, action with skill_code, targets with actor_x and actor_y, and target with
    /// iid. It sends the document through ProcessManualBattleTurn and closes the page with
    /// Deactivate. The chosen slot is the first Hero_ActSel_i whose select sprite is active. That
    /// index selects one of the action's targets elements, and the result's target is that
    /// element's first target child.
    /// </summary>
    void DoAction()
    {
        switch (_actorHero._classType)
        {
            case McrData.kClassType_Warrior:
            case McrData.kClassType_Thief:
                {
                    bool isSpecialActionSelected = IsSpecialActionSelected();
                    // Special mode uses the hero's u_skill only when the table value is non-empty
                    // and not "0"; otherwise the normal action, whose skill_code is 0, is sent.
                    string selectedActionSkillCode = "0";
                    if (isSpecialActionSelected == true)
                    {
                        string curUnitActionSkillCode = TableData.GetStr("db_hero", _actorHero._heroCode.ToString(), "u_skill");
                        if (curUnitActionSkillCode.Length > 0 && curUnitActionSkillCode != "0")
                        {
                            selectedActionSkillCode = curUnitActionSkillCode;
                        }
                    }

                    int selectedTargetIdx = -1;
                    for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                    {
                        UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                        if (curHeroTr.Find("Sprite_Select").gameObject.activeInHierarchy == true)
                        {
                            selectedTargetIdx = heroIdx;
                            break;
                        }
                    }

                    XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", selectedActionSkillCode));
                    // When no slot is chosen, or no action node has this code, null is sent
                    // instead of a document; the page still closes.
                    if (selectedTargetIdx == -1 || curActionNode == null)
                    {
                        _turnStateObj.ProcessManualBattleTurn(null);                        
                    }
                    else
                    {
                        XmlDocument curSelResultDoc = new XmlDocument();
                        XmlElement curSelResultRootEle = curSelResultDoc.AppendChild(curSelResultDoc.CreateElement("user_selection")) as XmlElement;
                        curSelResultRootEle.SetAttribute("turn_count", _userSelInfoDoc.DocumentElement.Attributes["turn_count"].Value);

                        XmlElement actorEle = curSelResultRootEle.AppendChild(curSelResultDoc.CreateElement("actor")) as XmlElement;
                        actorEle.SetAttribute("iid", _actorHero._iid.ToString());

                        XmlElement actionEle = actorEle.AppendChild(curSelResultDoc.CreateElement("action")) as XmlElement;
                        actionEle.SetAttribute("skill_code", selectedActionSkillCode);

                        XmlElement targetsEle = actionEle.AppendChild(curSelResultDoc.CreateElement("targets")) as XmlElement;
                        int targetCount = curActionNode.SelectNodes("./targets").Count;
                        // An out-of-range slot asserts and is then clamped to the last targets
                        // element: with 3 elements and slot 5, the index becomes 2.
                        Util.Assert(0 <= selectedTargetIdx && selectedTargetIdx < targetCount, string.Empty);
                        if (0 > selectedTargetIdx || selectedTargetIdx >= targetCount)
                        {
                            selectedTargetIdx = targetCount - 1;
                        }
                        XmlNode selectedTargetsNode = curActionNode.SelectNodes("./targets")[selectedTargetIdx];
                        targetsEle.SetAttribute("actor_x", selectedTargetsNode.Attributes["actor_x"].Value);
                        targetsEle.SetAttribute("actor_y", selectedTargetsNode.Attributes["actor_y"].Value);

                        XmlElement targetEle = targetsEle.AppendChild(curSelResultDoc.CreateElement("target")) as XmlElement;
                        // Only the first target child of the chosen targets element is copied.
                        targetEle.SetAttribute("iid", selectedTargetsNode["target"].Attributes["iid"].Value);

                        StringBuilder curSelResult = new StringBuilder(curSelResultDoc.OuterXml);
                        Util.Print(string.Format("BtActionSelectPage SelectResult" + "\n" + "{0}", curSelResult));
                        _turnStateObj.ProcessManualBattleTurn(curSelResult);                                                    
                    }                
                }
                break;
            // Wizards always send a document. With no chosen slot, the first targets element is
            // used. When the action has no targets element, the action is sent without one; a
            // targets element with no target child is sent with only the actor cell.
            case McrData.kClassType_Wizard:
                {
                    bool isSpecialActionSelected = IsSpecialActionSelected();
                    int selectedTargetIdx = -1;
                    for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                    {
                        UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                        if (curHeroTr.Find("Sprite_Select").gameObject.activeInHierarchy == true)
                        {
                            selectedTargetIdx = heroIdx;
                            break;
                        }
                    }

                    string selectedActionSkillCode = "0";
                    if (isSpecialActionSelected == true)
                    {
                        selectedActionSkillCode = TableData.GetStr("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                    }
                    XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", selectedActionSkillCode));
                    
                    XmlDocument curSelResultDoc = new XmlDocument();
                    XmlElement curSelResultRootEle = curSelResultDoc.AppendChild(curSelResultDoc.CreateElement("user_selection")) as XmlElement;
                    curSelResultRootEle.SetAttribute("turn_count", _userSelInfoDoc.DocumentElement.Attributes["turn_count"].Value);

                    XmlElement actorEle = curSelResultRootEle.AppendChild(curSelResultDoc.CreateElement("actor")) as XmlElement;
                    actorEle.SetAttribute("iid", _actorHero._iid.ToString());

                    XmlElement actionEle = actorEle.AppendChild(curSelResultDoc.CreateElement("action")) as XmlElement;
                    actionEle.SetAttribute("skill_code", selectedActionSkillCode);

                    // The action node for this code must exist; Refresh read the same node when it
                    // drew the slots.
                    int targetCount = curActionNode.SelectNodes("./targets").Count;
                    if (targetCount > 0)
                    {
                        if (selectedTargetIdx == -1)
                        {
                            selectedTargetIdx = 0;
                        }

                        Util.Assert(0 <= selectedTargetIdx && selectedTargetIdx < targetCount, string.Empty);
                        XmlNode selectedTargetsNode = curActionNode.SelectNodes("./targets")[selectedTargetIdx];

                        XmlElement targetsEle = actionEle.AppendChild(curSelResultDoc.CreateElement("targets")) as XmlElement;
                        targetsEle.SetAttribute("actor_x", selectedTargetsNode.Attributes["actor_x"].Value);
                        targetsEle.SetAttribute("actor_y", selectedTargetsNode.Attributes["actor_y"].Value);

                        if (selectedTargetsNode["target"] != null)
                        {
                            XmlElement targetEle = targetsEle.AppendChild(curSelResultDoc.CreateElement("target")) as XmlElement;
                            targetEle.SetAttribute("iid", selectedTargetsNode["target"].Attributes["iid"].Value);
                        }
                    }
                                                    
                    StringBuilder curSelResult = new StringBuilder(curSelResultDoc.OuterXml);
                    Util.Print(string.Format("BtActionSelectPage SelectResult" + "\n" + "{0}", curSelResult));
                    _turnStateObj.ProcessManualBattleTurn(curSelResult);                                                            
                }
                break;
            // What a supporter sends depends on the mode. A special skill with a listed target
            // name sends the chosen targets element, as for wizards. A special skill with any
            // other target name, and the normal action, copy the whole input action node, every
            // targets group included.
            case McrData.kClassType_Supporter:
                {
                    XmlDocument curSelResultDoc = new XmlDocument();
                    XmlElement curSelResultRootEle = curSelResultDoc.AppendChild(curSelResultDoc.CreateElement("user_selection")) as XmlElement;
                    curSelResultRootEle.SetAttribute("turn_count", _userSelInfoDoc.DocumentElement.Attributes["turn_count"].Value);

                    XmlElement actorEle = curSelResultRootEle.AppendChild(curSelResultDoc.CreateElement("actor")) as XmlElement;
                    actorEle.SetAttribute("iid", _actorHero._iid.ToString());

                    bool isSpecialActionSelected = IsSpecialActionSelected();
                    if (isSpecialActionSelected == true)
                    {
                        string selectedActionSkillCode = TableData.GetStr("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                        XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode(string.Format("./actor/action[@skill_code='{0}']", selectedActionSkillCode));                        
                        string curTargetSelectTargetName = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectSingleNode(string.Format("./res/table/row[@step='0'][@skill_code='{0}']", selectedActionSkillCode)).Attributes["target"].Value;

                        if (_supporterClassTargetSelectAvailableTargetStrList.Contains(curTargetSelectTargetName) == true)
                        {
                            // The chosen slot is found as in the other classes and falls back to 0
                            // when none is selected.
                            int selectedTargetIdx = -1;
                            for (int heroIdx = 0; heroIdx < BattleSetting.kUnitChunkMaxSize; ++heroIdx)
                            {
                                UnityEngine.Transform curHeroTr = _rootTr.Find(string.Format("Hero_ActSel_{0}", heroIdx));
                                if (curHeroTr.Find("Sprite_Select").gameObject.activeInHierarchy == true)
                                {
                                    selectedTargetIdx = heroIdx;
                                    break;
                                }
                            }

                            XmlElement actionEle = actorEle.AppendChild(curSelResultDoc.CreateElement("action")) as XmlElement;
                            actionEle.SetAttribute("skill_code", selectedActionSkillCode);

                            int targetCount = curActionNode.SelectNodes("./targets").Count;
                            if (targetCount > 0)
                            {
                                if (selectedTargetIdx == -1)
                                {
                                    selectedTargetIdx = 0;
                                }

                                Util.Assert(0 <= selectedTargetIdx && selectedTargetIdx < targetCount, string.Empty);
                                XmlNode selectedTargetsNode = curActionNode.SelectNodes("./targets")[selectedTargetIdx];

                                XmlElement targetsEle = actionEle.AppendChild(curSelResultDoc.CreateElement("targets")) as XmlElement;
                                targetsEle.SetAttribute("actor_x", selectedTargetsNode.Attributes["actor_x"].Value);
                                targetsEle.SetAttribute("actor_y", selectedTargetsNode.Attributes["actor_y"].Value);

                                if (selectedTargetsNode["target"] != null)
                                {
                                    XmlElement targetEle = targetsEle.AppendChild(curSelResultDoc.CreateElement("target")) as XmlElement;
                                    targetEle.SetAttribute("iid", selectedTargetsNode["target"].Attributes["iid"].Value);
                                }
                            }
                        }
                        else
                        {
                            // ImportNode with deep set to true copies the action node and all its
                            // descendants into the result document. A node owned by
                            // _userSelInfoDoc cannot be appended to another document directly.
                            actorEle.AppendChild(curSelResultDoc.ImportNode(curActionNode, true));
                        }
                    }
                    else
                    {
                        XmlNode curActionNode = _userSelInfoDoc.DocumentElement.SelectSingleNode("./actor/action[@skill_code='0']");
                        actorEle.AppendChild(curSelResultDoc.ImportNode(curActionNode, true));
                    }

                    StringBuilder curSelResult = new StringBuilder(curSelResultDoc.OuterXml);
                    Util.Print(string.Format("BtActionSelectPage SelectResult" + "\n" + "{0}", curSelResult));
                    _turnStateObj.ProcessManualBattleTurn(curSelResult);
                }
                break;
            default:
                Util.Assert(false, string.Empty);
                break;
        }
        // Every class path ends here, so one DoAction always closes the page.
        Deactivate();
    }

    /// <summary>
    /// Handles clicks routed by the game manager while the page is active. The clicked object's
    /// name picks the action. Mode buttons call Refresh only when they change the selection, and
    /// Bn_DoAction submits. A click on a hero gauge (Gauge* under Header_&lt;iid&gt;) or on a
    /// target slot (Hero_ActSel_&lt;index&gt;) moves the chosen target through Refresh, keeping the
    /// current mode.
    /// </summary>
    public void OnClick(UnityEngine.GameObject uiObj)
    {
        if (IsActive() == false)
        {
            return;
        }

        // Any click other than a skill button hides the skill info when one of the three disable
        // sprites is active in the hierarchy. Only the visible class panel can report this,
        // because sprites under the hidden panel are not active in the hierarchy.
        if (uiObj.name != "Bn_Action_UltimateSkill" && 
            uiObj.name != "Bn_Action_MagicSkill" && uiObj.name != "Bn_Action_MpRecovery" )
        {
            if (_rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Disable").gameObject.activeInHierarchy == true ||
                _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Disable").gameObject.activeInHierarchy == true ||
                _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.activeInHierarchy == true )
            {
                ShowSkillInfo(0);
            }            
        }        
        
        switch (uiObj.name)
        {
            case "Bn_Action_Normal":
                {
                    // Clicking the mode that is already selected does nothing, which keeps the
                    // chosen target.
                    if (_rootTr.Find("Type1/Bn_Action_Normal/Sprite_Select").gameObject.activeInHierarchy == false)
                    {
                        Refresh(false);
                    }                    
                }
                break;
            case "Bn_Action_UltimateSkill":
                {
                    if (_rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Select").gameObject.activeInHierarchy == false)
                    {
                        // A disabled ultimate button only shows its skill info; the mode stays
                        // unchanged.
                        if (_rootTr.Find("Type1/Bn_Action_UltimateSkill/Sprite_Disable").gameObject.activeInHierarchy == true)
                        {
                            ShowSkillInfo(GetSkillCode());
                        }
                        else
                        {
                            Refresh(true);                        
                        }                        
                    }
                }
                break;
            case "Bn_Action_MpRecovery":
                {
                    // The MP recovery info is shown on every click; the mode switches only when
                    // recovery is neither selected nor disabled.
                    ShowSkillInfo(kMpRecoverySkillCode);
                    if (_rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Select").gameObject.activeInHierarchy == false &&
                        _rootTr.Find("Type2/Bn_Action_MpRecovery/Sprite_Disable").gameObject.activeInHierarchy == false)
                    {
                        Refresh(false);
                    }                    
                }
                break;
            case "Bn_Action_MagicSkill":
                {                    
                    // The magic skill info is shown even while the button is disabled; the mode
                    // switches only when the button is enabled and not yet selected.
                    ShowSkillInfo(GetSkillCode());
                    if (_rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Select").gameObject.activeInHierarchy == false &&
                        _rootTr.Find("Type2/Bn_Action_MagicSkill/Sprite_Disable").gameObject.activeInHierarchy == false)
                    {
                        Refresh(true);
                    }
                }
                break;
            case "Bn_DoAction":
                {                    
                    DoAction();
                }
                break;
            default:
                {
                    // A gauge's parent name carries the hero iid after Header_, so Header_12 gives
                    // iid 12. The text must be a valid unsigned number, or Convert throws.
                    if (uiObj.name.StartsWith("Gauge") && uiObj.transform.parent != null && uiObj.transform.parent.gameObject.name.StartsWith("Header_") == true)
                    {
                        string tempStr = uiObj.transform.parent.gameObject.name.Substring("Header_".Length);
                        Util.Print(string.Format("Selected Hero Iid is {0}", tempStr));
                        uint selectedHeroIid = Convert.ToUInt32(tempStr);

                        bool isSpecialAction = IsSpecialActionSelected();
                        List<uint> selectableTargetIidList = GetSelectableTargetIidList(isSpecialAction);
                        // The iid is mapped to its slot index in the current mode; a hero that is
                        // not a selectable target is ignored.
                        for (int i = 0; i < selectableTargetIidList.Count; ++i)
                        {
                            if (selectableTargetIidList[i] == selectedHeroIid)
                            {
                                Refresh(isSpecialAction, i);
                                break;
                            }
                        }
                    }

                    // A slot click takes the index from the name, so Hero_ActSel_2 chooses slot 2,
                    // and keeps the current mode.
                    if (uiObj.name.StartsWith("Hero_ActSel_") == true)
                    {
                        bool isSpecialAction = IsSpecialActionSelected();
                        bool isValidTargetSelectionClassType = false;
                        switch (_actorHero._classType)
                        {
                            case McrData.kClassType_Warrior:
                            case McrData.kClassType_Thief:
                            case McrData.kClassType_Wizard:
                                isValidTargetSelectionClassType = true;
                                break;
                            // Supporters may pick a slot only in special mode with a listed target
                            // name. In fixed-group mode, slot clicks are ignored and all targets
                            // stay selected.
                            case McrData.kClassType_Supporter:
                                {
                                    Util.Assert(isSpecialAction == true, string.Empty);
                                    uint curActionSkillCode = TableData.GetUInt("db_hero", _actorHero._heroCode.ToString(), "m_skill");
                                    string curTargetSelectTargetName = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectSingleNode(string.Format("./res/table/row[@step='0'][@skill_code='{0}']", curActionSkillCode)).Attributes["target"].Value;
                                    if (_supporterClassTargetSelectAvailableTargetStrList.Contains(curTargetSelectTargetName) == true)
                                    {
                                        isValidTargetSelectionClassType = true;
                                    }                                        
                                }
                                break;                            
                            default:
                                Util.Assert(false, string.Empty);
                                break;
                        }

                        if (isValidTargetSelectionClassType == true)
                        {
                            int selectedHeroUiIdx = Convert.ToInt32(uiObj.name.Substring("Hero_ActSel_".Length));
                            Refresh(isSpecialAction, selectedHeroUiIdx);
                        }
                    }
                }
                break;
        }        
    }
}
