/*
 * Drives a battle-action preview scene. At start it scans hero prefab files and splits their names
 * into selection batches of at most 50. It also loads the hero database XML and sets up the shared
 * settings, battle UI and sound managers held on Pj1. Selecting an acting hero and a target hero
 * creates their components; OnAction then rebuilds the acting hero's list of viewer action XML
 * nodes and schedules animation, sound, effect and HP-display triggers on Pj1._btTriggerMgr. The
 * static helpers read frame numbers from those nodes, convert them to seconds at 30 frames per
 * second, and return hit times that callers chain as the start times of later displays. Update
 * ticks the trigger, effect and sound managers once per frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

/// <summary>
/// Unity component for the action viewer scene; its instance state describes the currently selected
/// acting and target heroes, while most playback logic sits in static methods that take every input
/// as a parameter.
/// </summary>
public class HtHeroActionViewer : MonoBehaviour
{
    /// <summary>
    /// One label per batch of _heroNameArrayList, at the same index, in the form "first ~ last"; it
    /// stays null when no matching prefab is found.
    /// </summary>
    public string[] _heroNameArrayDescArray;
    /// <summary>
    /// Hero names split into consecutive batches: every batch but the last holds 50 names, and the
    /// last holds whatever remains.
    /// </summary>
    public List<string[]> _heroNameArrayList = new List<string[]>();
    
    /// <summary>
    /// Filled once in Start and queried by person_code in OnActionHeroSelection to get the acting
    /// hero's class, arm type and character.
    /// </summary>
    XmlDocument _dbHeroDoc = new XmlDocument();
    /// <summary>
    /// Person code parsed from the selected prefab name; used for every viewer action lookup and
    /// for creating the acting hero component.
    /// </summary>
    public uint _actHeroPersonCode;
    /// <summary>
    /// Class, arm type and character come from the db_hero row; when that row is missing, the
    /// values from the previous selection stay in place.
    /// </summary>
    public int _actHeroClass;
    public int _actHeroArmType;
    public string _actHeroCharacter = string.Empty;
    /// <summary>
    /// Rebuilt by ComposeActionNodeList; OnAction's actionIdx indexes into it, so its order defines
    /// which button plays which action.
    /// </summary>
    public List<XmlNode> _actionNodeList = new List<XmlNode>();
    /// <summary>
    /// Owned by this viewer: each new acting-hero selection releases the previous component before
    /// creating the next.
    /// </summary>
    BtHeroCmpt _actHeroCmpt;
    public BtHeroCmpt _targetHtBattleHero;
    /// <summary>
    /// 1 maps to Damage, 2 maps to Heal, and any other value leaves the HP change type Invalid in
    /// OnAction.
    /// </summary>
    public int _countType;
    /// <summary>
    /// Shown as the HP change amount on the target; _exCount is passed alongside it as the extra
    /// amount.
    /// </summary>
    public int _count = 123;
    public int _exCount;
    /// <summary>
    /// Prefab names must start with this prefix; the rest of the name is parsed as the person code,
    /// so "Hero_12" gives 12.
    /// </summary>
    readonly string kHeroNamePrefix = "Hero_";

    void Start()
    {
        List<string> heroNameList = new List<string>();
        {
            // Relative path, resolved against the process working directory rather than through
            // Unity's resource system.
            DirectoryInfo di = new DirectoryInfo("Assets/Pj1/Embed/Resources/Hero");
            FileInfo[] fiArray = di.GetFiles("*.prefab");
            foreach (FileInfo fi in fiArray)
            {
                // Keeps the text before the first dot, so "Hero_12.prefab" becomes "Hero_12".
                string name0 = fi.Name.Split('.')[0];
                // Only prefixed names are kept, because the selection handlers parse the text
                // after the prefix as a number.
                if (name0.StartsWith(kHeroNamePrefix))
                {
                    heroNameList.Add(name0);
                }
            }
        }

        // dstIdx is the write position inside the current batch and left counts names not yet
        // placed; left sizes each new batch.
        int dstIdx = 0;
        int left = heroNameList.Count;
        foreach (string heroName in heroNameList)
        {
            Util.Assert(left > 0, string.Empty);
            // Starts a new batch when there is none yet or the current one is full. With 120
            // names, left is 120, 70 and 20 at each new batch, so the sizes come out as 50, 50 and
            // 20.
            if (_heroNameArrayList.Count == 0 || _heroNameArrayList[_heroNameArrayList.Count - 1].Length == dstIdx)
            {
                _heroNameArrayList.Add(new string[Mathf.Min(left, 50)]);
                dstIdx = 0;
            }

            _heroNameArrayList[_heroNameArrayList.Count - 1][dstIdx] = heroName;
            dstIdx += 1;
            left -= 1;
        }
        // After the loop, every collected name has been placed into exactly one batch slot.
        Util.Assert(left == 0, string.Empty);

        // Without this guard the label array would be allocated with zero length; instead it is
        // left null when there are no heroes.
        if (_heroNameArrayList.Count > 0)
        {
            _heroNameArrayDescArray = new string[_heroNameArrayList.Count];
            for (int i = 0; i < _heroNameArrayList.Count; ++i)
            {
                // Labels follow the order GetFiles returned the files in, since the names are
                // never sorted.
                _heroNameArrayDescArray[i] = string.Format(
                    "{0} ~ {1}",
                    _heroNameArrayList[i][0],
                    _heroNameArrayList[i][_heroNameArrayList[i].Length - 1]);
            }
        }

        // The database text is loaded once; later selections query this in-memory document only.
        _dbHeroDoc.LoadXml(((TextAsset)ResourcesBundle.Load("Db/db_hero", typeof(TextAsset))).text);

        // XmlRes must be initialized before any FindViewerActionNode or GetViewerSkillCodeList
        // call, because both read XmlRes.GetHeroActionViewerResNode.
        XmlRes.Init();

        BattleSetting.Init();

        // The UI and sound managers are created here and stored on Pj1, where the static playback
        // methods reach them without a reference to this component.
        Pj1._battleUiMgr = new BattleUiMgr();
        Pj1._battleUiMgr.Init();

        Pj1._soundMgr = new SoundMgr();
        Pj1._soundMgr.Init();
        Pj1._soundMgr.AddBgm("bgm_battle");
    }

    /// <summary>
    /// Per-frame tick that lets the managers act on triggers and effects queued by the OnAction
    /// methods.
    /// </summary>
    void Update()
    {
        Pj1._btTriggerMgr.Update();
        Pj1._battleFxMgr.Update();
        Pj1._soundMgr.Update();
    }

    /// <summary>
    /// Collects the distinct skill_code values of this hero's "special" actions, in first-seen
    /// order. Actions with no skill_code are skipped, and a hero with none yields an empty list. If
    /// steps 0 and 1 share skill code 2001, the result is just ["2001"].
    /// </summary>
    public static List<string> GetViewerSkillCodeList(uint heroPersonCode)
    {
        XmlNode heroActionViewerResNode = XmlRes.GetHeroActionViewerResNode();
        string type = "special";
        XmlNodeList heroNodeList = heroActionViewerResNode.SelectNodes(string.Format(
            "./hero_action_list/hero[@code='{0}']/action[@type='{1}']",
            heroPersonCode,
            type));
        List<string> skillCodeList = new List<string>();

        for (int i = 0; i < heroNodeList.Count; ++i)
        {
            XmlNode heroNode = heroNodeList[i];

            if (heroNode.Attributes["skill_code"] != null)
            {
                string skillCode = heroNode.Attributes["skill_code"].Value;
                // List.Contains keeps each skill code once even though each code usually appears
                // once per step.
                if (!skillCodeList.Contains(skillCode))
                {
                    skillCodeList.Add(skillCode);
                }
            }
        }

        return skillCodeList;
    }

    /// <summary>
    /// Resolves one viewer action node through a chain of fallbacks. It tries the hero plus skill
    /// code, then the hero alone, then the defaults by class, then the defaults by arm type. Each
    /// lookup matches the same type and step. The result is null if nothing matches, unless
    /// findStep0_ifNull retries at step 0.
    /// </summary>
    public static XmlNode FindViewerActionNode(
        uint heroPersonCode,
        int heroClass,
        int heroArmType,
        bool isSpecialAction,
        string specialActionSkillCode,
        int step,
        bool isCounterAtk,
        bool findStep0_ifNull = false)
    {
        XmlNode heroActionViewerResNode = XmlRes.GetHeroActionViewerResNode();

        // Action type is chosen from the flags. A Priest counter attack becomes "counter_attack"
        // and overrides "special". Any other class with isCounterAtk keeps "normal" or "special",
        // so the lookup is the same as without the flag.
        string type = isSpecialAction ? "special" : "normal";

        if (heroClass == (int)BattleDefine.HeroClass.Priest && isCounterAtk)
        {
            type = "counter_attack";
        }

        XmlNode actionNode = null;
        // The skill-specific lookup runs only for special actions with a real skill code; null and
        // "0" both skip straight to the per-hero lookup.
        if (isSpecialAction && specialActionSkillCode != null && specialActionSkillCode != "0")
        {
            actionNode = heroActionViewerResNode.SelectSingleNode(string.Format(
                "./hero_action_list/hero[@code='{0}']/action[@type='{1}'][@skill_code='{2}'][@step='{3}']",
                heroPersonCode,
                type,
                specialActionSkillCode,
                step));
        }
        // Falls back to any action of this hero with the same type and step, ignoring skill_code.
        if (actionNode == null)
        {
            actionNode = heroActionViewerResNode.SelectSingleNode(string.Format(
                "./hero_action_list/hero[@code='{0}']/action[@type='{1}'][@step='{2}']",
                heroPersonCode,
                type,
                step));
        }
        // Class defaults come before arm-type defaults, so a class entry wins whenever both exist.
        if (actionNode == null)
        {
            actionNode = heroActionViewerResNode.SelectSingleNode(string.Format(
                "./defualt_hero_action_list/hero[@class='{0}']/action[@type='{1}'][@step='{2}']",
                heroClass,
                type,
                step));
        }

        // Arm-type defaults are the last lookup before the optional step-0 retry.
        if (actionNode == null)
        {
            actionNode = heroActionViewerResNode.SelectSingleNode(string.Format(
                "./defualt_hero_action_list/hero[@arm_type='{0}']/action[@type='{1}'][@step='{2}']",
                heroArmType,
                type,
                step));
        }

        // Optional retry: when nothing exists for this step, the step-0 action is used instead.
        if (actionNode == null && findStep0_ifNull)
        {
            Util.Assert(step > 0, string.Empty);
            // The recursive call passes false for the retry flag, so recursion stops after one
            // level, and the assertions require a step-0 node to exist.
            actionNode = FindViewerActionNode(
                heroPersonCode,
                heroClass,
                heroArmType,
                isSpecialAction,
                specialActionSkillCode,
                0,
                isCounterAtk,
                false);
            Util.Assert(actionNode != null, string.Empty); 
        }

        return actionNode;
    }

    /// <summary>
    /// Rebuilds _actionNodeList in a fixed order: normal steps 0 and 1, then special steps 0 and 1
    /// for each skill code, then counter-attack steps 0 and 1 for Wizard and Priest. Misses are
    /// skipped, so later indices shift. A Knight with normal steps 0–1 and one skill with steps 0–1
    /// ends up with four entries, indexed 0 to 3. Fallback lookups can return the same default node
    /// more than once.
    /// </summary>
    void ComposeActionNodeList()
    {
        _actionNodeList.Clear();

        // Called before the lookups so every rebuild reads the resource document as XmlRes
        // currently provides it.
        XmlRes.ReloadHeroActionViewerDoc();

        XmlNode actionNode = null;

        // Normal
        if ((actionNode = FindViewerActionNode(
            _actHeroPersonCode,
            _actHeroClass,
            _actHeroArmType,
            false,
            null,
            0,
            false,
            false)) != null)
        {
            _actionNodeList.Add(actionNode);
        }
        if ((actionNode = FindViewerActionNode(
            _actHeroPersonCode,
            _actHeroClass,
            _actHeroArmType,
            false,
            null,
            1,
            false,
            false)) != null)
        {
            _actionNodeList.Add(actionNode);
        }

        // Special
        List<string> skillCodeList = GetViewerSkillCodeList(_actHeroPersonCode);
        // With no skill codes, one generic special pair is tried with a null skill code. That pair
        // resolves through the per-hero and default fallbacks only.
        if (skillCodeList.Count > 0)
        {
            for (int i = 0; i < skillCodeList.Count; ++i)
            {
                string skillCode = skillCodeList[i];

                if ((actionNode = FindViewerActionNode(
                    _actHeroPersonCode,
                    _actHeroClass,
                    _actHeroArmType,
                    true,
                    skillCode,
                    0,
                    false,
                    false)) != null)
                {
                    _actionNodeList.Add(actionNode);
                }
                if ((actionNode = FindViewerActionNode(
                    _actHeroPersonCode,
                    _actHeroClass,
                    _actHeroArmType,
                    true,
                    skillCode,
                    1,
                    false,
                    false)) != null)
                {
                    _actionNodeList.Add(actionNode);
                }
            }
        }
        else
        {
            if ((actionNode = FindViewerActionNode(
                _actHeroPersonCode,
                _actHeroClass,
                _actHeroArmType,
                true,
                null,
                0,
                false,
                false)) != null)
            {
                _actionNodeList.Add(actionNode);
            }
            if ((actionNode = FindViewerActionNode(
                _actHeroPersonCode,
                _actHeroClass,
                _actHeroArmType,
                true,
                null,
                1,
                false,
                false)) != null)
            {
                _actionNodeList.Add(actionNode);
            }
        }

        // Counter Attack
        if (_actHeroClass == (int)BattleDefine.HeroClass.Wizard ||
            _actHeroClass == (int)BattleDefine.HeroClass.Priest)
        {
            if ((actionNode = FindViewerActionNode(
                _actHeroPersonCode,
                _actHeroClass,
                _actHeroArmType,
                false,
                null,
                0,
                true,
                false)) != null)
            {
                _actionNodeList.Add(actionNode);
            }
            if ((actionNode = FindViewerActionNode(
                _actHeroPersonCode,
                _actHeroClass,
                _actHeroArmType,
                false,
                null,
                1,
                true,
                false)) != null)
            {
                _actionNodeList.Add(actionNode);
            }
        }
    }

    /// <summary>
    /// Replaces the acting hero. It releases the old component, parses the person code from the
    /// prefab name and reads class, arm type and character from db_hero. It rebuilds the action
    /// list before creating and placing the new component.
    /// </summary>
    public void OnActionHeroSelection(string heroName, BtPos heroPos)
    {
        if (_actHeroCmpt != null)
        {
            BtHeroCmpt.Release(_actHeroCmpt);
            _actHeroCmpt = null;
        }

        // Convert.ToUInt32 throws when the text after the prefix is not a non-negative integer, so
        // names must follow the prefix-plus-number form.
        _actHeroPersonCode = Convert.ToUInt32(heroName.Substring(kHeroNamePrefix.Length));
        // person_code is compared without quotes in the XPath, so the match is numeric: the
        // attribute "012" would match code 12.
        XmlNode dbDataHeroNode = ((XmlNode)_dbHeroDoc.DocumentElement).SelectSingleNode(string.Format("./table/row[@person_code={0}]", _actHeroPersonCode));

        if (dbDataHeroNode != null)
        {
            _actHeroClass = Convert.ToInt32(dbDataHeroNode.Attributes["class"].Value);
            _actHeroArmType = Convert.ToInt32(dbDataHeroNode.Attributes["arm_type"].Value);
            _actHeroCharacter = dbDataHeroNode.Attributes["character"].Value;
        }
        else
        {
            // Only logs; the action list is still composed with the class and arm type left from
            // the previous hero.
            Debug.LogError(string.Format("Hero({0}) PersonCode({1}) db_hero row is not exist.", heroName, _actHeroPersonCode));
        }

        // The list is composed before the component is created, so it depends only on the db
        // fields set above.
        ComposeActionNodeList();

        _actHeroCmpt = BtHeroCmpt.Create(_actHeroPersonCode, 0);
        _actHeroCmpt.SetPos(heroPos);
    }
    
    /// <summary>
    /// Replaces the target hero the same way as the acting hero, releasing the old component first,
    /// but without a database lookup, so the target has no class or character stored here.
    /// </summary>
    public void OnTargetHeroSelection(string heroName, BtPos heroPos)
    {
        if (_targetHtBattleHero != null)
        {
            BtHeroCmpt.Release(_targetHtBattleHero);
            _targetHtBattleHero = null;
        }

        uint targetPersonCode = Convert.ToUInt32(heroName.Substring(kHeroNamePrefix.Length));
        _targetHtBattleHero = BtHeroCmpt.Create(targetPersonCode, 0);
        _targetHtBattleHero.SetPos(heroPos);

        // Set Facing Setting
        _targetHtBattleHero.SetDir(-1);
    }

    /// <summary>
    /// Plays one action from the preview. actionIdx must be non-negative, and both selection
    /// handlers must have run first, because the acting and target components are used without null
    /// checks. actHeroClass drives only the pre-effects; the stored _actHeroClass drives everything
    /// else.
    /// </summary>
    public void OnAction(int actHeroClass, int actionIdx, bool isCritical, bool isCounterAtk, bool isRampage, bool isEvade)
    {
        // Rebuilding on every call picks up the resource state at the moment of playback rather
        // than at selection time.
        ComposeActionNodeList();
        // Indices past the end do nothing, which covers the entries skipped during composition.
        if (actionIdx >= _actionNodeList.Count)
        {
            return;
        }
        XmlNode viewerActionNode = _actionNodeList[actionIdx];
        bool isSpecialAction = viewerActionNode.Attributes["type"].Value == "special";

        // Header UI
        {
            Transform sliderHpTr = _targetHtBattleHero.GetHeroHeaderUi().transform.Find("Gauge/Slider_Hp");
            UISlider sliderHp = sliderHpTr.GetComponent<UISlider>();
            // The target's HP gauge is reset to half before each preview, so every playback starts
            // from the same gauge level.
            sliderHp.value = 0.5f;
        }

        // Target(s)
        List<BtHeroCmpt> targetHeroCmpts = new List<BtHeroCmpt>();
        targetHeroCmpts.Add(_targetHtBattleHero);

        // Count Type
        BtHero.HpVarType countType = BtHero.HpVarType.Invalid;
        if (_countType == 1)
        {
            countType = BtHero.HpVarType.Damage;
        }
        else if (_countType == 2)
        {
            countType = BtHero.HpVarType.Heal;
        }

        // A fixed zero range is passed, since the preview always has exactly one target.
        int targetRange = 0;

        // Act Hero : Pre / Act / Target
        float actHeroPreDur = OnActionPre(actHeroClass, _actHeroCmpt, viewerActionNode, isCritical);

        // The relative position of the two heroes chooses attack animation variants and the stick
        // effects in both the act and target phases.
        TargetActUtil.TargetRelativePos targetRelativePos =
            TargetActUtil.GetTargetRelativePos(_actHeroCmpt._btPos, targetHeroCmpts[0]._btPos);
        int targetHeroCount = targetHeroCmpts.Count;

        OnActionActHero(
            actHeroPreDur,
            _actHeroClass,
            _actHeroArmType,
            _actHeroCharacter,
            _actHeroCmpt,
            PatroclusUtil.PatroclusMotionType.NotPatroclus,
            viewerActionNode,
            0,
            targetRelativePos,
            targetRange,
            isCritical,
            isRampage,
            isCounterAtk,
            isSpecialAction);

        // Target(s)
        for (int i = 0; i < targetHeroCmpts.Count; ++i)
        {
            // Fake resulting HP for display only: 20 after damage, 80 otherwise, out of 100. Both
            // values are above zero, so the preview never plays the Death animation.
            int targetResultHp = countType == BtHero.HpVarType.Damage ? 20 : 80;
            int targetMaxHp = 100;


            // The action node's target_hero child supplies the target's animation, sounds and
            // effects; i is passed as the target index for first_target_only filtering.
            OnActionTargetHero(
                actHeroPreDur,
                _actHeroClass,
                _actHeroPersonCode,
                targetRelativePos,
                _actHeroCmpt, targetHeroCmpts[i],
                viewerActionNode["target_hero"], targetResultHp, targetMaxHp,
                countType, _count, _exCount, isCritical, isEvade,
                isSpecialAction, i);
        }
    }

    /// <summary>
    /// Plays the pre-action effects immediately and returns how long later steps should wait.
    /// Nothing plays on step 1 or for reflection attacks, and 0 is returned. On step 0, a Knight or
    /// Warrior special plays the "skill" event effect. A critical plays the "critical" event effect
    /// and a header event. When both run, the critical duration overwrites the skill one.
    /// </summary>
    public static float OnActionPre(
        int actHeroClass,
        BtHeroCmpt actHeroCmpt,
        XmlNode viewerActionNode,
        bool isCritical,
        bool isReflectionAttack = false)
    {
        string type = viewerActionNode.Attributes["type"].Value;
        int step = Convert.ToInt32(viewerActionNode.Attributes["step"].Value);

        float dur = 0;
        
        // Pre-effects belong to the first step only, so a two-step action does not repeat them on
        // step 1.
        if (step == 0 && !isReflectionAttack)
        {
            // Skill
            if (type == "special")
            {
                // for Knight & Warrior Only
                if (actHeroClass == (int)BattleDefine.HeroClass.Knight || 
                    actHeroClass == (int)BattleDefine.HeroClass.Warrior)
                {
                    // Event effects are looked up by name under event_fx_list in the viewer
                    // resource document.
                    XmlNode eventFxNode = XmlRes.GetHeroActionViewerResNode().SelectSingleNode(string.Format(
                        "./event_fx_list/event[@name='{0}']",
                        "skill"));

                    string fxName = eventFxNode.Attributes["fx_name"].Value;

                    if (eventFxNode.Attributes["dur_frame"] != null)
                    {
                        int durFrame = Convert.ToInt32(eventFxNode.Attributes["dur_frame"].Value);
                        // dur_frame is in 30 fps frames, so 45 gives 1.5 seconds.
                        dur = durFrame / 30f;
                    }

                    // The effect plays whether or not dur_frame exists; its returned length
                    // becomes the wait only when dur_frame is absent.
                    float fxDur = Pj1._battleFxMgr.Play(fxName, actHeroCmpt.transform, 1);

                    if (eventFxNode.Attributes["dur_frame"] == null)
                    {
                        dur = fxDur;
                    }
                }
            }

            // Critical
            if (isCritical)
            {
                XmlNode eventFxNode = XmlRes.GetHeroActionViewerResNode().SelectSingleNode(string.Format(
                    "./event_fx_list/event[@name='{0}']",
                    "critical"));

                string fxName = eventFxNode.Attributes["fx_name"].Value;

                if (eventFxNode.Attributes["dur_frame"] != null)
                {
                    int durFrame = Convert.ToInt32(eventFxNode.Attributes["dur_frame"].Value);
                    dur = durFrame / 30f;
                }

                float fxDur = Pj1._battleFxMgr.Play(fxName, actHeroCmpt.transform, 1);

                // Scheduled at Time.time, so the header event shows immediately, not after the pre
                // duration.
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.HeaderUiEvtEff(Time.time, actHeroCmpt.GetHeroHeaderUi(), BtHeroUi.EventType.Critical));

                if (eventFxNode.Attributes["dur_frame"] == null)
                {
                    dur = fxDur;
                }
            }
        }

        return dur;
    }

    /// <summary>
    /// Schedules the acting hero's animation, voice, sounds and effects, and returns hitTime.
    /// hitTime is Time.time plus preDur plus the ani frame divided by 30. With preDur 1.5 and frame
    /// 15, hitTime is now + 2.0. For reflection attacks nothing is scheduled, and only hitTime is
    /// computed and returned.
    /// </summary>
    public static float OnActionActHero(
        float preDur,
        int heroClass,
        int armType,
        string heroCharacter,
        BtHeroCmpt actHeroCmpt,
        PatroclusUtil.PatroclusMotionType patroclusMotionType,
        XmlNode viewerActionNode,
        int targetActIdx,
        TargetActUtil.TargetRelativePos targetRelativePos,
        int targetRange,
        bool isCritical,
        bool isRampage,
        bool isCounterAtk,
        bool isSpecialAction,
        bool isReflectionAttack = false)
    {
        // time marks the start of the action; per-event frames are added to it, while the
        // animation itself is scheduled at hitTime.
        float time = Time.time + preDur;

        XmlNode aniNode = ((XmlNode)viewerActionNode["action_hero"])["ani"];
        XmlNodeList fxNodeList = ((XmlNode)viewerActionNode["action_hero"]).SelectNodes("./fx");
        XmlNodeList sndNodeList = ((XmlNode)viewerActionNode["action_hero"]).SelectNodes("./snd");

        // Non-Knight normal attacks with a known relative position switch to the TD variant: a
        // different animation name and a single "FX_Stick_TD_Attack" effect in place of the XML
        // effects.
        bool isTdAttackSfx = heroClass != (int)BattleDefine.HeroClass.Knight && !isSpecialAction && targetRelativePos != TargetActUtil.TargetRelativePos.None;

        string aniName = TargetActUtil.GetAttackAniName(heroClass, targetRelativePos, aniNode.Attributes["name"].Value, isTdAttackSfx);
        // Frames are parsed with the invariant culture, so a value like "7.5" reads the same under
        // any locale; 7.5 frames is 0.25 seconds.
        float hitTime = time + Convert.ToSingle(aniNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;

        // Gauge Highlight
        if (!isReflectionAttack)
        {
            actHeroCmpt.SetGaugeTurnHighlight(true);
        }

        if (!isReflectionAttack)
        {
            // An empty animation name skips the animation, the voice and all sounds, but effects
            // and header events still run.
            if (aniName.Length > 0)
            {
                // Patroclus motion types override the animation name; NotPatroclus keeps the one
                // chosen above.
                if (patroclusMotionType == PatroclusUtil.PatroclusMotionType.Buff)
                {
                    aniName = "Win";
                }
                else if (patroclusMotionType == PatroclusUtil.PatroclusMotionType.Atk)
                {
                    aniName = "Skill";
                }

                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(
                    hitTime,
                    actHeroCmpt._heroModelGo.GetComponent<SkeletonAnimation>(),
                    aniName,
                    HeroAction.kIdleAniName));

                // Voice and skill-start effects play only for the first target action of a
                // special, so multi-target skills do not repeat them.
                if (targetActIdx == 0 && isSpecialAction)
                {
                    string skillUseVoiceSoundName = Util.ComposeSkillUseVoiceSoundName(heroClass, heroCharacter);
                    if (skillUseVoiceSoundName.Length > 0)
                    {
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(hitTime, skillUseVoiceSoundName));
                    }
                    HtTrigger.SkillStartFxBegin trigger = new HtTrigger.SkillStartFxBegin(hitTime);
                    Pj1._btTriggerMgr.AddTrigger(trigger);
                    // The end trigger keeps a reference to its begin trigger and fires
                    // BattleSetting.kSkillStartFxDurSec after it.
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.SkillStartFxEnd(hitTime + BattleSetting.kSkillStartFxDurSec, trigger));
                }

                // Any snd node in the XML replaces the class default sounds entirely; each plays
                // at its own frame offset from time.
                if (sndNodeList.Count > 0)
                {
                    foreach (XmlNode sndNode in sndNodeList)
                    {
                        float evtHitTime = time + Convert.ToSingle(sndNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
                        string sndName = sndNode.Attributes["name"].Value;
                        if (sndName.Length > 0)
                        {
                            Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(evtHitTime, sndName));
                        }
                    }
                }
                else
                {
                    string sfx = string.Empty;
                    string sfx2 = string.Empty;
                    // Default sounds by class. A Warrior doing a TD attack gets the slash sound. A
                    // Warrior's first target gets the ready sound plus the fly sound 0.3 seconds
                    // later, and later targets get only the fly sound. Wizard and Priest get none,
                    // and any other class trips the assertion.
                    switch (heroClass)
                    {
                        case (int)BattleDefine.HeroClass.Knight:
                            sfx = "sfx_slash";
                            break;
                        case (int)BattleDefine.HeroClass.Warrior:
                            if (isTdAttackSfx)
                            {
                                sfx = "sfx_slash";
                            }
                            else if (targetActIdx == 0)
                            {
                                sfx = "sfx_atk_arrow_ready";
                                sfx2 = "sfx_atk_arrow_fly";
                            }
                            else
                            {
                                sfx = "sfx_atk_arrow_fly";
                            }
                            break;
                        case (int)BattleDefine.HeroClass.Wizard:
                        case (int)BattleDefine.HeroClass.Priest:
                            break;
                        default:
                            Util.Assert(false, string.Empty);
                            break;
                    }
                    if (sfx.Length > 0)
                    {
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(hitTime, sfx));
                    }
                    if (sfx2.Length > 0)
                    {
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(hitTime + 0.3f, sfx2));
                    }
                }
            }

            // Strategy
            if (isCounterAtk)
            {
                // Counter-attack and rampage header events are timed to hitTime; rampage shows
                // only from the second target action on.
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.HeaderUiEvtEff(hitTime, actHeroCmpt.GetHeroHeaderUi(), BtHeroUi.EventType.CounterAtk));
            }
            if (isRampage && targetActIdx > 0)
            {
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.HeaderUiEvtEff(hitTime, actHeroCmpt.GetHeroHeaderUi(), BtHeroUi.EventType.Rampage));
            }

            // Fx
            foreach (XmlNode fxNode in fxNodeList)
            {
                float evtHitTime = time + Convert.ToSingle(fxNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
                string name = fxNode.Attributes["name"].Value;

                // Empty-named effects are skipped, except in TD mode, where the name is replaced
                // anyway.
                if (name.Length > 0 || isTdAttackSfx)
                {
                    string fxName = name;

                    if (isTdAttackSfx)
                    {
                        fxName = "FX_Stick_TD_Attack";
                    }

                    int dir = actHeroCmpt.transform.Find("DirDependent").transform.localScale.x > 0 ? 1 : -1;
                    if (fxNode.Attributes["cell_pos"] != null)
                    {
                        List<string> cellPosArray = Util.Split(fxNode.Attributes["cell_pos"].Value, ",");
                        int cellX = Util.ToInt32(cellPosArray[0]);
                        int cellY = Util.ToInt32(cellPosArray[1]);
                        Vector3 cellScrPos = Util.GetScrPos(cellX, cellY, __cellSize);
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, fxName, cellScrPos, dir));
                    }
                    else
                    {
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, fxName, actHeroCmpt.transform, dir));
                    }

                    // Td Attack Sfx는 1개만 출력
                    if (isTdAttackSfx)
                    {
                        break;
                    }
                }
            }
        }

        return hitTime;
    }

    /// <summary>
    /// Plays the reflection animation on the given hero so that the action's target effect lands
    /// exactly at hitTime. The lookup uses fixed codes with skill code "0", so the skill-specific
    /// query is skipped. The animation starts earlier by the effect's frame offset: with hitTime
    /// 5.0 and frame 12, it starts at 4.6. Returns that earlier start time.
    /// </summary>
    public static float OnActionPerseusReflection(float hitTime, BtHeroCmpt actHeroCmpt)
    {
        // No step-0 retry is requested, so the fixed step-1 entry must resolve through the
        // per-hero or default lookups.
        XmlNode actionNode = FindViewerActionNode(
            10u,
            1, // heroClass
            1 /* heroArmType */,
            true,
            "0",
            1,
            false);

        XmlNode heroNode = (XmlNode)actionNode["action_hero"];
        XmlNode aniNode = (XmlNode)heroNode["ani"];
        XmlNode fxNode = actionNode.SelectSingleNode("./target_hero/fx");

        float adjHitTime = hitTime - Convert.ToSingle(fxNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;

        // Ani
        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(
            adjHitTime,
            actHeroCmpt._heroModelGo.GetComponent<SkeletonAnimation>(),
            aniNode.Attributes["name"].Value,
            HeroAction.kIdleAniName));

        // Fx
        {
            int dir = actHeroCmpt.transform.Find("DirDependent").transform.localScale.x > 0 ? 1 : -1;
            // The effect plays at hitTime itself, not at the adjusted time, which lines it up with
            // the hit of the triggering action.
            Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(hitTime, fxNode.Attributes["name"].Value, actHeroCmpt.transform, dir));
        }

        return adjHitTime;
    }

    /// <summary>
    /// Schedules the target's reaction and HP displays and returns hitTime. Events under
    /// battleTargetHeroNode are first summed: protected damage per protector, sucked heals, max-HP
    /// gains and item_sucked entries. Visuals follow the exception type. The HP displays are
    /// chained through postDur, each starting when the previous one returns.
    /// </summary>
    public static float OnActionTargetHero(
        float preDur,
        int actHeroClass,
        uint actHeroPersonCode,
        TargetActUtil.TargetRelativePos targetRelativePos,
        BtHeroCmpt actHeroCmpt,
        BtHeroCmpt targetHeroCmpt,
        XmlNode viewerTargetHeroNode,
        int targetResultHp,
        int targetMaxHp,
        BtHero.HpVarType countType,
        int count,
        int exCount,
        bool isCritical,
        bool isEvade,
        bool isSpecialAction,
        int targetIdx,
        XmlNode battleTargetHeroNode = null,
        BtUtil.TargetHeroActionExceptionType targetHeroActionExceptionType = BtUtil.TargetHeroActionExceptionType.NoException)
    {
        int totalProtectedCount = 0;
        Dictionary<string, int> protectedDic = new Dictionary<string, int>();
        Dictionary<string, int> suckedHealDic = new Dictionary<string, int>();
        int hpMaxAdd = 0;

        List<EvtDescData> itemSuckedEvtDescDataList = new List<EvtDescData>();

        if (battleTargetHeroNode != null)
        {
            XmlNodeList evtNodeList = battleTargetHeroNode.SelectNodes("./evt");
            for (int i = 0; i < evtNodeList.Count; ++i)
            {
                XmlNode evtNode = evtNodeList[i];
                string desc = evtNode.Attributes["desc"].Value;
                EvtDescData evtDescData = new EvtDescData(desc);

                switch (evtDescData._evtName)
                {
                    case "protected":
                        {
                            string heroPersonCode = evtDescData.GetStrData("hero", string.Empty);
                            if (!protectedDic.ContainsKey(heroPersonCode))
                            {
                                protectedDic.Add(heroPersonCode, 0);
                            }
                            // Protected damage is summed per protector code; duplicate events for
                            // the same hero add up.
                            protectedDic[heroPersonCode] += evtDescData.GetIntData("damage", 0);

                            // Only protection whose named hero owns this target component counts
                            // toward full protection; other protectors still get their own display
                            // below.
                            if (Pj1._battlePlayer != null &&
                                Pj1._battlePlayer.GetHero(heroPersonCode) != null &&
                                Pj1._battlePlayer.GetHero(heroPersonCode)._heroCmpt == targetHeroCmpt)
                            {
                                totalProtectedCount += evtDescData.GetIntData("damage", 0);
                            }
                        }
                        break;
                    case "protected_dracula":
                    case "m_protected_dracula":
                        {
                            string heroPersonCode = evtDescData.GetStrData("hero", string.Empty);
                            if (!suckedHealDic.ContainsKey(heroPersonCode))
                            {
                                suckedHealDic.Add(heroPersonCode, 0);
                            }
                            suckedHealDic[heroPersonCode] += evtDescData.GetIntData("sucked", 0);
                        }
                        break;
                    case "enhanced_hp_max":
                        // Several enhanced_hp_max events add up into one heal display.
                        hpMaxAdd += evtDescData.GetIntData("hp_max_add", 0);
                        break;
                    case "item_sucked":
                        itemSuckedEvtDescDataList.Add(evtDescData);
                        break;
                }
            }
        }

        // Fully protected means some protection applied and both counts are zero. For example,
        // protected damage 30 with count 0 and exCount 0 plays the protect-film sound instead of
        // any hit animation, and no HP change is shown.
        bool isFullyProtected = totalProtectedCount > 0 && count == 0 && exCount == 0;

        // Ani
        XmlNode aniNode = viewerTargetHeroNode["ani"];
        XmlNodeList fxNodeList = viewerTargetHeroNode.SelectNodes("./fx");
        XmlNodeList sndNodeList = viewerTargetHeroNode.SelectNodes("./snd");

        float hitTime = Time.time + preDur + Convert.ToSingle(aniNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
        // TargetActUtil.GetHitTime must compute this same value; a change to this formula must be
        // mirrored there or the assertion fails.
        Util.Assert(hitTime == TargetActUtil.GetHitTime(preDur, viewerTargetHeroNode), string.Empty);

        Transform tr = targetHeroCmpt.transform;
        int dir = tr.Find("DirDependent").transform.localScale.x > 0 ? 1 : -1;

        // postDur starts at the hit and is advanced by each Show* call, so later displays queue
        // after earlier ones.
        float postDur = hitTime;

        if (targetHeroActionExceptionType == BtUtil.TargetHeroActionExceptionType.NoException)
        {
            // Sfx
            string sfx = string.Empty;
            if (isFullyProtected)
            {
                sfx = "sfx_protect_film_hit";
            }
            else
            {
                // Ani
                string aniName = aniNode.Attributes["name"].Value;
                // Knight and Warrior attackers make the target back-dodge with a block sound;
                // other classes use Dodge with an evade sound.
                if (isEvade)
                {
                    if (actHeroClass == (int)BattleDefine.HeroClass.Knight ||
                        actHeroClass == (int)BattleDefine.HeroClass.Warrior)
                    {
                        aniName = "Dodge_Back";
                        sfx = "sfx_block";
                    }
                    else
                    {
                        aniName = "Dodge";
                        sfx = "sfx_evade";
                    }
                }
                else
                {
                    switch (actHeroClass)
                    {
                        case (int)BattleDefine.HeroClass.Knight:
                            // A Knight's hit sound depends on the attacker's person code, not on
                            // the target.
                            sfx = BattleSetting.IsBluntHitHero(actHeroPersonCode) ? "sfx_blunt_hit" : "sfx_blade_hit";
                            break;
                        case (int)BattleDefine.HeroClass.Warrior:
                            sfx = "sfx_arrow_hit";
                            break;
                        case (int)BattleDefine.HeroClass.Wizard:
                            sfx = "sfx_magic_hit";
                            break;
                        case (int)BattleDefine.HeroClass.Priest:
                            sfx = "sfx_get_buff";
                            break;
                    }
                }

                SkeletonAnimation animation = targetHeroCmpt._heroModelGo.GetComponent<SkeletonAnimation>();
                // When the resulting HP is zero or less, the reaction animation hands off to Death
                // instead of idle.
                string postAniName = targetResultHp > 0 ? HeroAction.kIdleAniName : "Death";
                // No reaction animation plays when a hero acts on itself, but a fatal result still
                // plays Death directly.
                if (aniName.Length > 0 && actHeroCmpt != targetHeroCmpt)
                {
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(hitTime, animation, aniName, postAniName));
                }
                else if (targetResultHp <= 0)
                {
                    Util.Assert(postAniName == "Death", string.Empty);
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(hitTime, animation, postAniName, null));
                }

                // Evade
                if (isEvade)
                {
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.HeaderUiEvtEff(hitTime, targetHeroCmpt.GetHeroHeaderUi(), BtHeroUi.EventType.Evade));
                }
            }

            if (sfx.Length > 0)
            {
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(hitTime, sfx));
            }

            foreach (XmlNode sndNode in sndNodeList)
            {
                // On evade, sounds are skipped unless always is present and not "0".
                if (isEvade && (sndNode.Attributes["always"] == null || sndNode.Attributes["always"].Value == "0"))
                {
                    continue;
                }

                string evtSfx = sndNode.Attributes["name"].Value;
                if (evtSfx.Length > 0)
                {
                    float evtHitTime = Time.time + preDur + Convert.ToSingle(sndNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlaySnd(evtHitTime, evtSfx));
                }
            }

            // Fx
            bool isTdHitFx = actHeroClass != (int)BattleDefine.HeroClass.Knight && !isSpecialAction && targetRelativePos != TargetActUtil.TargetRelativePos.None;
            foreach (XmlNode fxNode in fxNodeList)
            {
                if (isEvade && (fxNode.Attributes["always"] == null || fxNode.Attributes["always"].Value == "0"))
                {
                    continue;
                }

                // first_target_only="1" limits an effect to target index 0 in multi-target
                // actions.
                if (fxNode.Attributes["first_target_only"] != null &&
                    fxNode.Attributes["first_target_only"].Value == "1" &&
                    targetIdx > 0)
                {
                    continue;
                }

                string name = fxNode.Attributes["name"].Value;
                float evtHitTime = Time.time + preDur + Convert.ToSingle(fxNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;

                if (name.Length > 0 || isTdHitFx)
                {
                    string fxName = name;

                    if (isTdHitFx)
                    {
                        fxName = isCritical ? "FX_Stick_Hit_Critical" : "FX_Stick_Hit";
                    }

                    if (fxNode.Attributes["cell_pos"] != null)
                    {
                        List<string> cellPosArray = Util.Split(fxNode.Attributes["cell_pos"].Value, ",");
                        int cellX = Util.ToInt32(cellPosArray[0]);
                        int cellY = Util.ToInt32(cellPosArray[1]);
                        Vector3 cellScrPos = Util.GetScrPos(cellX, cellY, __cellSize);
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, fxName, cellScrPos, dir));
                    }
                    else
                    {
                        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, fxName, tr, dir));
                    }

                    if (isTdHitFx)
                    {
                        break;
                    }
                }
            }
        }
        else if (targetHeroActionExceptionType == BtUtil.TargetHeroActionExceptionType.NoneData_Reflection)
        {
            OnActionPerseusReflection(hitTime, targetHeroCmpt);
        }

        // Protected
        foreach (KeyValuePair<string, int> kv in protectedDic)
        {
            int protectedCount = kv.Value;
            if (protectedCount > 0)
            {
                string heroPersonCode = kv.Key;
                if (Pj1._battlePlayer != null && Pj1._battlePlayer.GetHero(heroPersonCode) != null)
                {
                    BtHeroCmpt heroCmpt = Pj1._battlePlayer.GetHero(heroPersonCode)._heroCmpt;
                    Transform heroTr = heroCmpt.transform;
                    int heroDir = heroTr.Find("DirDependent").transform.localScale.x > 0 ? 1 : -1;
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(
                        hitTime,
                        "FX_Skill_Active_Protect_Film",
                        heroTr,
                        heroDir));

                    // Each protector shows its absorbed amount, and its display pushes postDur
                    // later for the displays that follow.
                    postDur = heroCmpt.ShowProtectedCount(postDur, protectedCount);
                }
            }
        }

        // Protection
        foreach (KeyValuePair<string, int> kv in suckedHealDic)
        {
            int protectionHeal = kv.Value;
            if (protectionHeal > 0)
            {
                string heroPersonCode = kv.Key;
                if (Pj1._battlePlayer != null && Pj1._battlePlayer.GetHero(heroPersonCode) != null)
                {
                    BtHeroCmpt heroCmpt = Pj1._battlePlayer.GetHero(heroPersonCode)._heroCmpt;
                    // Sucked heals show on the protecting hero and likewise push back later
                    // displays.
                    postDur = heroCmpt.ShowHpChange(postDur, BtHero.HpVarType.Heal, protectionHeal, 0, false, -1, -1);
                }
            }
        }

        // The target's own HP change is skipped for exceptions and full protection, so it doesn't
        // overlap the protection display.
        if (targetHeroActionExceptionType == BtUtil.TargetHeroActionExceptionType.NoException && !isFullyProtected)
        {
            postDur = targetHeroCmpt.ShowHpChange(
                postDur,
                countType,
                count,
                exCount,
                isCritical,
                targetResultHp,
                targetMaxHp);
        }

        // 응원 / 응원-MP
        if (battleTargetHeroNode != null)
        {
            if (battleTargetHeroNode.Attributes["cheer"] != null)
            {
                int cheerAdd = Convert.ToInt32(battleTargetHeroNode.Attributes["cheer"].Value);
                targetHeroCmpt.ShowSpChange(postDur, false, cheerAdd);
            }
            if (battleTargetHeroNode.Attributes["cheer_mp"] != null)
            {
                int cheerMpAdd = Convert.ToInt32(battleTargetHeroNode.Attributes["cheer_mp"].Value);
                targetHeroCmpt.ShowSpChange(postDur, true, cheerMpAdd);
            }
        }

        // max hp up
        if (hpMaxAdd > 0)
        {
            // The max-HP heal shows at postDur but does not advance it, so it can overlap the
            // item_sucked displays.
            targetHeroCmpt.ShowHpChange(
                postDur,
                BtHero.HpVarType.Heal,
                hpMaxAdd,
                0,
                false,
                -1,
                -1);
        }

        // item sucked
        for (int i = 0; i < itemSuckedEvtDescDataList.Count; ++i)
        {
            EvtDescData itemSuckedEvtDescData = itemSuckedEvtDescDataList[i];

            int hp = itemSuckedEvtDescData.GetIntData("hp", 0);
            BtHero hero = Pj1._battlePlayer.GetHero(itemSuckedEvtDescData.GetStrData("hero", string.Empty));
            // Each item_sucked event shows a heal on the named hero and then sets that hero's HP
            // to the event's hp value.
            hero._heroCmpt.ShowHpChange(
                postDur,
                BtHero.HpVarType.Heal,
                itemSuckedEvtDescData.GetIntData("sucked", 0),
                0,
                false,
                hp,
                hero._maxHp);
            hero.ApplyHp(hp);
        }

        return hitTime;
    }

    /// <summary>
    /// Holds one deferred event description together with the viewer target node used for its
    /// animation and effects, so ShowEventDamage can play it later.
    /// </summary>
    public class EventDamageData
    {
        public float _triggerTime;
        public EvtDescData _evtDescData;
        public XmlNode _viewerTargetHeroNode;

        public EventDamageData()
        { 
        }

        public void ShowEventDamage()
        {
            // guarded, payback and dmg_reflection events show damage on the named hero through
            // OnEventDamage; any other name is printed and ignored.
            switch (_evtDescData._evtName)
            {
                case "guarded":
                    {
                        int heroPersonCode = _evtDescData.GetIntData("hero", 0);
                        int damage = _evtDescData.GetIntData("damage", 0);
                        int hp = _evtDescData.GetIntData("hp", 0);

                        BtHero hero = Pj1._battlePlayer.GetHero(heroPersonCode.ToString());

                        // HP-based display runs only when the event HP does not exceed the hero's
                        // current HP and the hero is alive. With _hp 50, event hp 40 passes; event
                        // hp 60 shows only the damage number.
                        bool doHpBasedShow = hp <= hero._hp && hero._hp > 0;
                        float postTime = OnEventDamage(
                            _evtDescData._evtName,
                            0,
                            hero._heroCmpt,
                            _viewerTargetHeroNode,
                            hp,
                            hero._maxHp,
                            BtHero.HpVarType.Damage,
                            damage,
                            0,
                            doHpBasedShow);
                        if (doHpBasedShow)
                        {
                            hero.ApplyHp(hp);
                            if (hp <= 0)
                            {
                                // Death is registered half a second after the damage display ends,
                                // so it follows the hit animation.
                                Pj1._battlePlayer.RegisterBattleEvent(new BattleEvent(
                                    BattleEvent.Type.Death,
                                    heroPersonCode.ToString(),
                                    postTime + 0.5f));
                            }
                        }
                    }
                    break;
                case "payback":
                case "dmg_reflection":
                    {
                        int heroPersonCode = _evtDescData.GetIntData("hero", 0);
                        int damage = _evtDescData.GetIntData("damage", 0);
                        int damageEx = _evtDescData.GetIntData("damage_ex", 0);
                        int hp = _evtDescData.GetIntData("hp", 0);

                        BtHero hero = Pj1._battlePlayer.GetHero(heroPersonCode.ToString());

                        // Reflected and payback damage always apply the event HP, unlike guarded.
                        bool doHpBasedShow = true;
                        float postTime = OnEventDamage(
                            _evtDescData._evtName,
                            0,
                            hero._heroCmpt,
                            _viewerTargetHeroNode,
                            hp,
                            hero._maxHp,
                            BtHero.HpVarType.Damage,
                            damage,
                            damageEx,
                            doHpBasedShow);
                        if (doHpBasedShow)
                        {
                            hero.ApplyHp(hp);

                            if (hp <= 0)
                            {
                                Pj1._battlePlayer.RegisterBattleEvent(new BattleEvent(
                                    BattleEvent.Type.Death,
                                    heroPersonCode.ToString(),
                                    postTime + 0.5f));
                            }
                        }
                    }
                    break;
                default:
                    Util.Print(string.Format("UnProcessed Evt. {0}", _evtDescData._evtName));
                    break;
            }
        }
    }

    /// <summary>
    /// Cell size passed to Util.GetScrPos whenever an effect is placed by cell_pos.
    /// </summary>
    const float __cellSize = 1f;


    /// <summary>
    /// Static, so one list is shared by every viewer instance and by static callers.
    /// </summary>
    public static List<EventDamageData> _eventDamageDataList = new List<EventDamageData>();

    /// <summary>
    /// Shows event damage on one hero and returns its hitTime, computed the same way as in
    /// OnActionTargetHero. The HP-based path plays an animation and shows the change with the
    /// resulting and max HP. Otherwise the change is shown with -1 for both. Criticals are never
    /// shown here, and every named effect plays with no evade or first-target filtering.
    /// </summary>
    public static float OnEventDamage(
        string evtName,
        float preDur,
        BtHeroCmpt targetHeroCmpt,
        XmlNode viewerTargetHeroNode,
        int targetResultHp,
        int targetMaxHp,
        BtHero.HpVarType countType,
        int count,
        int exCount,
        bool doHpBasedShow)
    {
        // Ani
        XmlNode aniNode = viewerTargetHeroNode["ani"];
        XmlNodeList fxNodeList = viewerTargetHeroNode.SelectNodes("./fx");

        string aniName = aniNode.Attributes["name"].Value;
        float hitTime = Time.time + preDur + Convert.ToSingle(aniNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
        Util.Assert(hitTime == TargetActUtil.GetHitTime(preDur, viewerTargetHeroNode), string.Empty);

        if (doHpBasedShow)
        {
            // find Ani
            switch (evtName)
            {
                // The XML animation name is replaced by one chosen from the event: guarded gives
                // Dodge_Back, and any other event, including payback, gives Hit.
                case "guarded":
                    aniName = "Dodge_Back";
                    break;
                case "payback":
                default:
                    aniName = "Hit";
                    break;
            }

            SkeletonAnimation animation = targetHeroCmpt._heroModelGo.GetComponent<SkeletonAnimation>();
            string postAniName = targetResultHp > 0 ? HeroAction.kIdleAniName : "Death";
            if (aniName.Length > 0)
            {
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(hitTime, animation, aniName, postAniName));
            }
            else if (targetResultHp <= 0)
            {
                Util.Assert(postAniName == "Death", string.Empty);
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayAni(hitTime, animation, postAniName, null));
            }

            // The HP display starts at hitTime, not after the animation; the returned hitTime lets
            // callers time follow-ups such as the death event.
            targetHeroCmpt.ShowHpChange(
                hitTime,
                countType,
                count,
                exCount,
                false,
                targetResultHp,
                targetMaxHp);
        }
        else
        {
            targetHeroCmpt.ShowHpChange(
                hitTime,
                countType,
                count,
                exCount,
                false,
                -1,
                -1);
        }

        foreach (XmlNode fxNode in fxNodeList)
        {
            string name = fxNode.Attributes["name"].Value;
            float evtHitTime = Time.time + preDur + Convert.ToSingle(fxNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;

            if (name.Length > 0)
            {
                int dir = targetHeroCmpt.transform.Find("DirDependent").transform.localScale.x > 0 ? 1 : -1;

                if (fxNode.Attributes["cell_pos"] != null)
                {
                    List<string> cellPosArray = Util.Split(fxNode.Attributes["cell_pos"].Value, ",");
                    int cellX = Util.ToInt32(cellPosArray[0]);
                    int cellY = Util.ToInt32(cellPosArray[1]);
                    Vector3 cellScrPos = Util.GetScrPos(cellX, cellY, __cellSize);
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, name, cellScrPos, dir));
                }
                else
                {
                    Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, name, targetHeroCmpt.transform, dir));
                }
            }
        }

        return hitTime;
    }

    /// <summary>
    /// Plays a target node's effects on a cell instead of a hero. A cell_pos attribute replaces the
    /// given screen position, and direction comes from the caller. first_target_only effects play
    /// only for target index 0, and empty names are skipped.
    /// </summary>
    public static void OnActionTargetCell(
        float preDur,
        XmlNode viewerTargetHeroNode,
        Vector3 cellScrPosition,
        int targetDirection,
        int targetIdx)
    {
        // Fx
        XmlNodeList fxNodeList = viewerTargetHeroNode.SelectNodes("./fx");

        foreach (XmlNode fxNode in fxNodeList)
        {
            if (fxNode.Attributes["first_target_only"] != null && 
                fxNode.Attributes["first_target_only"].Value == "1" && 
                targetIdx > 0)
            {
                continue;
            }

            string name = fxNode.Attributes["name"].Value;
            float evtHitTime = Time.time + preDur + Convert.ToSingle(fxNode.Attributes["frame"].Value, CultureInfo.InvariantCulture) / 30f;
            Vector3 cellScrPos = cellScrPosition;

            // Each effect's own cell_pos wins over the shared position, so one action can spread
            // effects across several cells.
            if (fxNode.Attributes["cell_pos"] != null)
            {
                List<string> cellPosArray = Util.Split(fxNode.Attributes["cell_pos"].Value, ",");
                int cellX = Util.ToInt32(cellPosArray[0]);
                int cellY = Util.ToInt32(cellPosArray[1]);

                cellScrPos = Util.GetScrPos(cellX, cellY, __cellSize);
            }

            if (name.Length > 0)
            {
                Pj1._btTriggerMgr.AddTrigger(new HtTrigger.PlayBattleFx(evtHitTime, name, cellScrPos, targetDirection));
            }
        }
    }
}
