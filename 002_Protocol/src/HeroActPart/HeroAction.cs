/*
 * Plays back one battle turn, read from XML nodes, as a queue of timed actions. Turn builds its
 * queue from a turn node's children, then activates one BaseAction at a time and polls IsEnd on
 * every Update. HeroAction splits one hero's action node into ordered parts (turn start, move,
 * target acts, idle) and steps through them. HeroActionsSimultaneously runs several HeroActions
 * side by side. LeaderSkillAction and StateUpdateAction apply states read from XML at timed
 * points. HeroMover interpolates a hero between grid positions, and BattleFxMgr pools, positions,
 * mirrors and recycles effect objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// One hero's action within a turn, run as a list of parts that are activated, updated and
/// deactivated one after another. The constructor builds the whole list up front, so Activate and
/// Update only walk an index through it.
/// </summary>
public class HeroAction : BaseAction
{
    /// <summary>
    /// Instance id of the acting hero, read from the node's "iid" attribute. It is used to look up
    /// _btHero from the battle player.
    /// </summary>
    public string _heroIid = string.Empty;
    public XmlNode _actionNode;
    public bool _isCounterAttack;
    public bool _isReflection;
    public bool _isCritical;
    public bool _isRampage;
    public UInt32 _skillCode;
    /// <summary>
    /// Parts in the order they run: an optional TurnStart, then an optional Move, then the target
    /// acts, and finally MakeIdle when there are no target acts.
    /// </summary>
    public List<HeroActPart.Base> _actPartList = new List<HeroActPart.Base>();
    /// <summary>
    /// Animation name that callers such as LeaderSkillAction queue to follow a one-shot animation.
    /// </summary>
    public static string kIdleAniName = "Idle_Attack";
    /// <summary>
    /// Index of the running part. When it equals _actPartList.Count, the action counts as ended.
    /// </summary>
    public int _curActPartIdx;

    /// <summary>
    /// isTurnMainActor marks the first hero action of a turn, which gets a TurnStart part and
    /// always a Move part. targetHitDelay is passed only to the normal target-act builder, which
    /// lets staggered simultaneous attacks start later.
    /// </summary>
    public HeroAction(XmlNode actionNode, bool isTurnMainActor, float targetHitDelay = 0.0f) : base(null, -1)
    {        
        _actionNode = actionNode;
        _heroIid = actionNode.Attributes["iid"].Value;
        // The hero must already be registered with the battle player. The result is dereferenced
        // below without a check.
        _btHero = Pj1._battlePlayer.GetHero(_heroIid);

        // Warriors and Specialists read their gauge from "sp", while Magicians and Supporters read
        // it from "mp". Any other class, or a missing attribute, leaves _sp at the value from the
        // base constructor.
        if ((actionNode.Attributes["sp"] != null) && (_btHero._classType == BattleSetting.kClassType_Warrior || _btHero._classType == BattleSetting.kClassType_Specialist))
        {
            _sp = System.Convert.ToInt32(actionNode.Attributes["sp"].Value);
        }
        else if ((actionNode.Attributes["mp"] != null) && (_btHero._classType == BattleSetting.kClassType_Magician || _btHero._classType == BattleSetting.kClassType_Supporter))
        {
            _sp = System.Convert.ToInt32(actionNode.Attributes["mp"].Value);
        }

        // A node named "counter_attack" marks a counter; Turn also creates HeroActions from
        // "action" nodes. The three flags below are set only when their attribute is exactly "1".
        _isCounterAttack = ((actionNode.Name == "counter_attack") ? true : false);
        _isReflection = ((actionNode.Attributes["reflection"] != null && actionNode.Attributes["reflection"].Value == "1") ? true : false);
        _isCritical = ((actionNode.Attributes["critical"] != null && actionNode.Attributes["critical"].Value == "1") ? true : false);
        _isRampage = ((actionNode.Attributes["rampage"] != null && actionNode.Attributes["rampage"].Value == "1") ? true : false);
        // A missing skill_code leaves _skillCode at 0, which is then treated as a plain, non-skill
        // action.
        if (actionNode.Attributes["skill_code"] != null)
        {
            _skillCode = Convert.ToUInt32(actionNode.Attributes["skill_code"].Value);
        }
        
        List<HeroActPart.Base> heroActPartList_ForDispDetailSkillAni = new List<HeroActPart.Base>();
        bool isSkillAction = (_skillCode != 0) ? true : false;
        // Looks up which viewer definition applies to this hero and skill. The display_type found
        // there picks how the target acts are built.
        BtUtil.HeroBasicInfo heroBasicInfo = BtUtil.GetHeroBasicInfo_ForFindViewerActionNode(this, _btHero, isSkillAction, _skillCode);
        XmlNode viewerActionNode = HtHeroActionViewer.FindViewerActionNode(heroBasicInfo.personCode, heroBasicInfo.classType, heroBasicInfo.armType, isSkillAction, _skillCode.ToString(), 0, _isCounterAttack, true);
        // With a display_type, the viewer definition decides the layout. "Atk_GroupHit_GroupHit"
        // builds step lists, the two repeat patterns both build a single list, and any other value
        // trips the assert.
        if (viewerActionNode.Attributes["display_type"] != null)
        {
            string displayType = viewerActionNode.Attributes["display_type"].Value;
            switch (displayType)
            {
                case "Atk_GroupHit_GroupHit":
                    HeroActPart.TargetAct.New_StepList(this, _actionNode, heroActPartList_ForDispDetailSkillAni);
                    break;

                case "Atk_(Hit)+":
                    HeroActPart.TargetAct.New_OneList(this, _actionNode, heroActPartList_ForDispDetailSkillAni);
                    break;

                case "(Atk_Hit)+":
                    HeroActPart.TargetAct.New_OneList(this, _actionNode, heroActPartList_ForDispDetailSkillAni);
                    break;
                
                default:
                    Util.Assert(false, displayType);
                    break;
            }
        }
        else
        {
            // Without a display_type, there are three cases. A Magician or Supporter whose node
            // has no children but carries an mp attribute, and who is not fascinated, gets a
            // single empty TargetAct. A rampage node uses the rampage builder. Everything else
            // uses the normal builder with the hit delay.
            if (
                (_btHero._classType == BattleSetting.kClassType_Magician || _btHero._classType == BattleSetting.kClassType_Supporter) &&
                actionNode.ChildNodes.Count == 0 &&
                actionNode.Attributes["mp"] != null &&
                ! _btHero.GetStateStrSet().Contains(BtHero.State.fascinated.ToString())
                )
            {
                heroActPartList_ForDispDetailSkillAni.Add(new HeroActPart.TargetAct(
                    this,
                    0,
                    0,
                    null,
                    0,
                    0.0f
                    ));
            }
            else if (_isRampage == true)
            {
                HeroActPart.TargetAct.New_Rampage(this, _actionNode, heroActPartList_ForDispDetailSkillAni);
            }
            else
            {
                HeroActPart.TargetAct.New_Normal(this, _actionNode, heroActPartList_ForDispDetailSkillAni, targetHitDelay);
            }
        }

        // Recorded before the other parts are added, because the Move part and the idle check
        // below both depend only on whether target acts exist.
        bool hasTargetHeroActPart = (heroActPartList_ForDispDetailSkillAni.Count > 0) ? true : false;

        if (isTurnMainActor)
        {
            _actPartList.Add(new HeroActPart.TurnStart(this));
        }

        // The "y" attribute is read only when "x" is present, so both must appear together. A
        // missing "x" gives BtPos.kInvalid, meaning the hero does not change position.
        BtPos actorNextPos = (actionNode.Attributes["x"] == null) ? BtPos.kInvalid : new BtPos(System.Convert.ToInt32(actionNode.Attributes["x"].Value), System.Convert.ToInt32(actionNode.Attributes["y"].Value));
        // The turn's main actor always gets a Move part, even with kInvalid as its destination.
        // Other actors get one only when they actually move.
        if (actorNextPos != BtPos.kInvalid || isTurnMainActor == true)
        {
            _actPartList.Add(new HeroActPart.Move(this, actorNextPos, isTurnMainActor, hasTargetHeroActPart));
        }

        foreach (var heroActPart in heroActPartList_ForDispDetailSkillAni)
        {
            _actPartList.Add(heroActPart);
        }

        // If the action ends on a bare move with nothing to hit, a MakeIdle part is appended.
        // Example: a main actor with no targets gets [TurnStart, Move, MakeIdle].
        if (hasTargetHeroActPart == false && _actPartList.Count > 0 && _actPartList[_actPartList.Count - 1].GetHeroActPartType() == HeroActPart.Base.HeroActPartType.Move)
        {
            _actPartList.Add(new HeroActPart.MakeIdle(this));
        }
    }

    public override BaseAction.Type GetActionType() { return BaseAction.Type.HeroAction; }

    /// <summary>
    /// Returns null once the index has run past the list. Activate and Deactivate therefore need no
    /// separate bounds checks.
    /// </summary>
    HeroActPart.Base GetCurActPart()
    {
        HeroActPart.Base curActPart = null;
        if (_curActPartIdx < _actPartList.Count)
        {
            curActPart = _actPartList[_curActPartIdx];
        }
        return curActPart;
    }

    /// <summary>
    /// Resets the index to the start, which lets the action be activated again. An empty part list
    /// activates nothing, and IsEnd is then already true.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        _btHero._btHeroUi.SetGaugeTurnHighlight(true);

        _curActPartIdx = 0;
        HeroActPart.Base curActPart = GetCurActPart();
        if (curActPart != null)
        {
            curActPart.Activate();
        }
    }
    /// <summary>
    /// Deactivates the current part only if it is still active. A part that finished in Update has
    /// already been deactivated there, and once the index is past the end there is no part left.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        _btHero._btHeroUi.SetGaugeTurnHighlight(false);
        HeroActPart.Base curActPart = GetCurActPart();
        if (curActPart != null && curActPart.IsActive() == true)
        {
            curActPart.Deactivate();
        }
    }
    /// <summary>
    /// Moves forward by at most one part per frame. When the current part ends, the next one is
    /// activated in the same frame but first updated on the following frame.
    /// </summary>
    public override void Update()
    {
        if (IsEnd())
        {
            return;
        }
        HeroActPart.Base curActPart = _actPartList[_curActPartIdx];
        curActPart.Update();
        if (curActPart.IsEnd())
        {
            curActPart.Deactivate();
            if (++_curActPartIdx < _actPartList.Count)
            {
                curActPart = _actPartList[_curActPartIdx];
                curActPart.Activate();
            }
        }
    }

    /// <summary>
    /// Finished once every part has been stepped past. An empty list is finished right away.
    /// </summary>
    public override bool IsEnd()
    {
        if (_curActPartIdx >= _actPartList.Count)
        {
            return true;
        }
        return false;
    }
}
namespace HeroActPart
{
    /// <summary>
    /// Base for the parts of a HeroAction. It only tracks whether the part is active. Subclasses
    /// must report their type and when they end, and overrides of Activate and Deactivate need to
    /// call these to keep IsActive correct.
    /// </summary>
    public abstract class Base
    {
        public enum HeroActPartType
        {
            TurnStart,
            Move,
            TargetAct,
            MakeIdle,
        }

        bool _isActive;

        public abstract HeroActPartType GetHeroActPartType();
        public abstract bool IsEnd();

        protected Base()
        {

        }
        public bool IsActive()
        {
            return _isActive;
        }

        public virtual void Activate()
        {
            _isActive = true;
        }
        public virtual void Deactivate()
        {
            _isActive = false;
        }
        public virtual void Update()
        {

        }
    }
}

/// <summary>
/// Runs several HeroActions at the same time: all are activated together and all are updated every
/// frame. It ends only when each of them has ended.
/// </summary>
public class HeroActionsSimultaneously : BaseAction
{
    List<HeroAction> _actionList;
    public HeroActionsSimultaneously(List<HeroAction> actionList) : base(null, -1)
    {
        _actionList = actionList;
    }

    public override BaseAction.Type GetActionType() { return BaseAction.Type.HeroActionsSimultaneously; }

    public override void Activate()
    {
        base.Activate();
        foreach (HeroAction subAction in _actionList)
        {
            subAction.Activate();
        }
    }
    public override void Deactivate()
    {
        base.Deactivate();
        foreach (HeroAction subAction in _actionList)
        {
            subAction.Deactivate();
        }
    }

    /// <summary>
    /// Sub-actions that have already ended return early from their own Update, so calling every one
    /// on each frame stays harmless.
    /// </summary>
    public override void Update()
    {
        foreach (HeroAction subAction in _actionList)
        {
            subAction.Update();
        }
    }

    /// <summary>
    /// An empty list counts as ended at once.
    /// </summary>
    public override bool IsEnd()
    {
        foreach (HeroAction subAction in _actionList)
        {
            if (subAction.IsEnd() == false)
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Moves one hero in a straight line, in screen space, from its current grid position to a target
/// over a fixed time. At the end it snaps to the target's grid position and can start a follow-up
/// animation.
/// </summary>
public class HeroMover
{
    BtHero _btHero;
    bool _isActive;
    float _activeTime;
    float _moveDur;
    BtPos _originPos;
    BtPos _targetPos;
    string _postAniName;

    public HeroMover(BtHero btHero)
    {
        _btHero = btHero;
    }
    public bool IsActive()
    {
        return _isActive;
    }
    /// <summary>
    /// Starting a new move while one is running first finishes the old one. That snaps the hero to
    /// the old target, and the new move then starts from there because _originPos is read
    /// afterwards.
    /// </summary>
    public void Activate(BtPos targetPos, float moveDur, string moveAniName = null, string postAniName = null)
    {
        if (IsActive() == true)
        {
            Deactivate();
        }
        _isActive = true;
        _activeTime = Time.time;
        _moveDur = moveDur;
        _originPos = _btHero.GetPos();
        _targetPos = targetPos;
        _postAniName = postAniName;
        if (moveAniName != null)
        {
            Ani.Play(_btHero.GetHeroSkelAni(), moveAniName);
        }
    }
    /// <summary>
    /// Must only be called while active, as the assert shows. It commits the logical grid position
    /// and plays the post-move animation when one was given.
    /// </summary>
    public void Deactivate()
    {
        const bool shouldBeTrue = true;
        Util.Assert(IsActive() == shouldBeTrue);

        _isActive = false;

        _btHero.SetPos(_targetPos);

        if (_postAniName != null && _postAniName.Length > 0)
        {
            Ani.Play(_btHero.GetHeroSkelAni(), _postAniName);
        }
    }
    /// <summary>
    /// Example: with _moveDur 0.5 and 0.2 s elapsed, moveRatio is 0.4, so the hero sits 40% of the
    /// way along the screen-space offset. Once the elapsed time reaches the duration, Deactivate
    /// snaps the hero to the target. With a duration of 0 this happens on the first Update, so the
    /// division inside the branch is never reached.
    /// </summary>
    public void Update()
    {
        if (IsActive() == false)
        {
            return;
        }
        float durTime = Time.time - _activeTime;
        if (durTime < _moveDur)
        {
            Vector3 originScrPos3 = Util.GetScrPos(_originPos, 1);
            Vector3 targetScrPos3 = Util.GetScrPos(_targetPos, 1);
            Vector3 heroDepthOffset = targetScrPos3 - originScrPos3;
            float moveRatio = Mathf.Min(durTime, _moveDur) / _moveDur;
            Vector3 heroPos = originScrPos3 + heroDepthOffset * moveRatio;
            _btHero.SetTransformPos(heroPos);
        }
        else
        {
            Deactivate();
        }
    }
}
/// <summary>
/// Shows a leader skill: the actor plays its "Win" animation and actor effect first, then the buff
/// or debuff effects and value changes are applied to each target group. Each group is shown 1.5 s
/// after the previous step.
/// </summary>
public class LeaderSkillAction : BaseAction
{
    /// <summary>
    /// Each element is an ArrayList of int hero iids. Init adds at most one group, holding the
    /// distinct iids from the node's target/hero children.
    /// </summary>
    public ArrayList _targetGroupList = new ArrayList();
    XmlNode _leaderSkillNode;
    float _time;
    float _dur;
    bool _isBuff = true;
    /// <summary>
    /// Starts at -1 so that the first step in Update, which happens once the Win animation has run,
    /// moves to group 0.
    /// </summary>
    int _curTargetGroupIdx = -1;

    public LeaderSkillAction(BtHero btHero, int sp) : base(btHero, sp)
    {
    }
    public override BaseAction.Type GetActionType() { return BaseAction.Type.LeaderSkill; }

    /// <summary>
    /// Duplicate iids are collapsed into one entry. Update applies every target/hero node with a
    /// matching iid, so a repeated iid in the group would apply those nodes twice.
    /// </summary>
    public void Init(XmlNode leaderSkillNode)
    {
        _leaderSkillNode = leaderSkillNode;
        XmlNodeList heroNodeList = _leaderSkillNode.SelectNodes("./target/hero");
        if (heroNodeList.Count > 0)
        {
            ArrayList heroIidList = new ArrayList();
            foreach (XmlNode heroNode in heroNodeList)
            {
                int newHeroIid = Convert.ToInt32(heroNode.Attributes["iid"].Value);
                bool isNew = true;
                foreach (int tmpIid in heroIidList)
                {
                    if (tmpIid == newHeroIid)
                    {
                        isNew = false;
                        break;
                    }
                }

                if (isNew == true)
                {
                    heroIidList.Add(newHeroIid);
                }
            }
            _targetGroupList.Add(heroIidList);
        }
    }
    public void Uninit()
    {
        _targetGroupList.Clear();
    }

    /// <summary>
    /// The first target that can be resolved decides buff versus debuff: same side as the actor
    /// means buff. If no target resolves, _isBuff keeps its earlier value, which is true after
    /// construction.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        _curTargetGroupIdx = -1;
        BtHero targetHero = null;
        for (int i = 0; i < _targetGroupList.Count && targetHero == null; i++)
        {
            ArrayList curTargetGroup = _targetGroupList[i] as ArrayList;
            for (int j = 0; j < curTargetGroup.Count && targetHero == null; j++)
            {
                int targetHeroIid = (int)curTargetGroup[j];
                targetHero = Pj1._battlePlayer.GetHero(targetHeroIid.ToString());
            }
        }
        if (targetHero != null)
        {
            _isBuff = (_btHero.GetSide() == targetHero.GetSide());
        }

        _time = Time.time;
        // The first wait lasts as long as the actor's Win animation. Update does nothing until
        // that much time has passed.
        _dur = Ani.GetDur(_btHero.GetHeroSkelAni(), "Win");
        XmlNode leaderSkillEventFxResNode = XmlRes.GetHeroActionViewerResNode().SelectSingleNode(string.Format("./event_fx_list/event[@name='{0}']", (_isBuff ? "leader_skill_actor" : "leader_skill_actor_debuff")));
        string leaderSkillEventFxName = leaderSkillEventFxResNode.Attributes["fx_name"].Value;
        Ani.Play(_btHero.GetHeroSkelAni(), "Win", HeroAction.kIdleAniName);
        Pj1._battleFxMgr.Play(leaderSkillEventFxName, _btHero._heroCmpt.transform, 1);
        string skillUseVoiceSoundName = Util.ComposeSkillUseVoiceSoundName(_btHero._classType, TableData.GetStr("db_hero", _btHero._heroCode.ToString(), "character"));
        if (skillUseVoiceSoundName.Length > 0)
        {
            Pj1._soundMgr.AddSound(skillUseVoiceSoundName);
        }
        // Fills the static fields of HtTrigger.SkillStartFxBegin before the triggers are created.
        // The target list is cleared first and then filled with each distinct target iid as a
        // string, across all groups.
        HtTrigger.SkillStartFxBegin._actHeroIid = _btHero._iid;
        HtTrigger.SkillStartFxBegin._targetHeroIidList.Clear();
        HtTrigger.SkillStartFxBegin._actHeroCode = _btHero._heroCode;
        HtTrigger.SkillStartFxBegin._actHeroSkillCode = Convert.ToUInt32(_leaderSkillNode.Attributes["skill_code"].Value);
        for (int i = 0; i < _targetGroupList.Count; i++)
        {
            ArrayList curTargetGroup = _targetGroupList[i] as ArrayList;

            foreach (int targetHeroIid in curTargetGroup)
            {
                BtHero groupTargetHero = Pj1._battlePlayer.GetHero(targetHeroIid.ToString());

                if (!HtTrigger.SkillStartFxBegin._targetHeroIidList.Contains(targetHeroIid.ToString()))
                {
                    HtTrigger.SkillStartFxBegin._targetHeroIidList.Add(targetHeroIid.ToString());
                }
            }
        }

        // The begin trigger fires now, and the end trigger fires BattleSetting.kSkillStartFxDurSec
        // later. The end trigger holds a reference to the begin trigger.
        float skillStartTime = Time.time;
        HtTrigger.SkillStartFxBegin skillStartFxBegin = new HtTrigger.SkillStartFxBegin(skillStartTime);
        Pj1._btTriggerMgr.AddTrigger(skillStartFxBegin);
        Pj1._btTriggerMgr.AddTrigger(new HtTrigger.SkillStartFxEnd(skillStartTime + BattleSetting.kSkillStartFxDurSec, skillStartFxBegin));
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
    }

    /// <summary>
    /// Each time the current wait expires, the index moves to the next group and a 1.5 s wait
    /// starts. Example with one group: after the Win duration, group 0 is applied; 1.5 s later the
    /// index reaches 1, which equals Count, and IsEnd returns true.
    /// </summary>
    public override void Update()
    {
        if (Time.time >= (_time + _dur))
        {
            _curTargetGroupIdx++;

            _time = Time.time;
            _dur = 1.5f;

            if (_curTargetGroupIdx < _targetGroupList.Count)
            {
                XmlNode leaderSkillEventFxResNode = XmlRes.GetHeroActionViewerResNode().SelectSingleNode(string.Format("./event_fx_list/event[@name='{0}']", (_isBuff ? "leader_skill_buff" : "leader_skill_debuff")));
                string leaderSkillEventFxName = leaderSkillEventFxResNode.Attributes["fx_name"].Value;
                ArrayList curTargetGroup = _targetGroupList[_curTargetGroupIdx] as ArrayList;
                foreach (int targetHeroIid in curTargetGroup)
                {
                    BtHero targetHero = Pj1._battlePlayer.GetHero(targetHeroIid.ToString());
                    if (targetHero != null)
                    {
                        Pj1._battleFxMgr.Play(leaderSkillEventFxName, targetHero._heroCmpt.transform, 1);
                        Pj1._soundMgr.AddSound("sfx_get_buff");
                    }
                    // Every target/hero node for this iid is applied, because one hero can appear
                    // in several entries, each carrying different changes.
                    XmlNodeList leaderSkillTargetNodeList = _leaderSkillNode.SelectNodes(string.Format("./target/hero[@iid='{0}']", targetHeroIid));
                    Util.Assert(leaderSkillTargetNodeList.Count > 0);
                    if (targetHero == null)
                    {
                        continue;
                    }
                    foreach (XmlNode leaderSkillTargetNode in leaderSkillTargetNodeList)
                    {
                        if (leaderSkillTargetNode.Attributes["state"] != null)
                        {
                            // A target that cannot be resolved is skipped above, so the lookup
                            // has succeeded for state, hp, sp or mp entries.
                            targetHero.ApplyAsState(leaderSkillTargetNode);
                        }

                        if (leaderSkillTargetNode.Attributes["hp_max_add"] != null)
                        {
                            int hpMaxAdd = System.Convert.ToInt32(leaderSkillTargetNode.Attributes["hp_max_add"].Value);
                            targetHero._heroCmpt.ShowHpChange(Time.time, BtHero.HpVarType.Invalid, hpMaxAdd, 0, false, targetHero._hp, targetHero._maxHp);
                        }

                        if (leaderSkillTargetNode.Attributes["sp_add"] != null)
                        {
                            int spAdd = System.Convert.ToInt32(leaderSkillTargetNode.Attributes["sp_add"].Value);
                            targetHero._heroCmpt.ShowSpChange(Time.time, false, spAdd);
                            // The Sp gauge is set to the hero's current _sp as a fraction of the
                            // full value, capped at 1. The change is animated over 0.5 s, starting
                            // 0.5 s from now.
                            targetHero._btHeroUi.SetGauge(BtHeroUi.GaugeType.Sp, Mathf.Min(targetHero._sp / (float)BtHero.kSpGuageFullValue, 1.0f), 0.0f, Time.time + 0.5f, 0.5f);
                        }

                        if (leaderSkillTargetNode.Attributes["mp_add"] != null)
                        {
                            int mpAdd = System.Convert.ToInt32(leaderSkillTargetNode.Attributes["mp_add"].Value);
                            targetHero._heroCmpt.ShowSpChange(Time.time, true, mpAdd);
                            targetHero._btHeroUi.SetGauge(BtHeroUi.GaugeType.Sp, Mathf.Min(targetHero._sp / (float)targetHero._maxSp, 1.0f), 0.0f, Time.time + 0.5f, 0.5f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Before the first step the index is -1, so the action is not yet ended even when there are no
    /// groups. With no groups it ends at the first step.
    /// </summary>
    public override bool IsEnd()
    {
        if (_curTargetGroupIdx >= _targetGroupList.Count)
        {
            return true;
        }
        return false;
    }
}
/// <summary>
/// Applies the state data of each hero child node at once when activated. It then simply waits
/// kActionDur seconds before reporting that it has ended.
/// </summary>
public class StateUpdateAction : BaseAction
{
    const float kActionDur = 1.2f;
    XmlNode _stateUpdateNode;
    float _activeTime = -1.0f;

    public StateUpdateAction(XmlNode stateUpdateNode) : base(null, -1)
    {
        _stateUpdateNode = stateUpdateNode;
    }

    public override BaseAction.Type GetActionType() { return BaseAction.Type.Move; }

    public override void Activate()
    {
        base.Activate();
        _activeTime = Time.time;
        XmlNodeList statusDataNodeList = _stateUpdateNode.SelectNodes("./hero");
        foreach (XmlNode statusDataNode in statusDataNodeList)
        {
            string heroIid = statusDataNode.Attributes["iid"].Value;
            BtHero hero = Pj1._battlePlayer.GetHero(heroIid);
            // Each hero child node must name an iid the battle player can resolve; the result is
            // used without a check.
            hero.ApplyAsState(statusDataNode);
        }
    }
    public override void Deactivate()
    {
        base.Deactivate();
    }
    public override void Update()
    {
    }

    public override bool IsEnd()
    {
        if (Time.time - _activeTime > kActionDur)
        {
            return true;
        }
        return false;
    }
}
/// <summary>
/// A battle turn built from one turn XML node: a queue of actions that run one at a time. The queue
/// order is catapult, state_update, the hero actions in document order, and state_update_post last.
/// </summary>
internal class Turn
{
    Queue _actionQueue = new Queue();
    string _actionOrderIidListStr;
    BaseAction _curAction;
    bool _isActive;

    public int _turnCount;
        
    /// <summary>
    /// Catapult and state_update actions are queued before any child is walked, whatever their
    /// position in the document. The switch below therefore skips those nodes. At most one of each
    /// kind is allowed.
    /// </summary>
    public Turn(XmlNode turnNode)
    {
        _turnCount = System.Convert.ToInt32(turnNode.Attributes["count"].Value);
        XmlNodeList catapultNodeList = turnNode.SelectNodes("./catapult");
        if (catapultNodeList.Count > 0)
        {
            Util.Assert(catapultNodeList.Count == 1);
            _actionQueue.Enqueue(new CatapultAction(catapultNodeList[0]));
        }
        XmlNodeList stateUpdateNodeList = turnNode.SelectNodes("./state_update");
        if (stateUpdateNodeList.Count > 0)
        {
            Util.Assert(stateUpdateNodeList.Count == 1);
            _actionQueue.Enqueue(new StateUpdateAction(stateUpdateNodeList[0]));
        }
        int mainActorCounter = 0;
        for (int i = 0; i < turnNode.ChildNodes.Count; i++) {
            XmlNode actionNode = turnNode.ChildNodes[i];

            // An "action" node carrying this fixed skill code opens a simultaneous group. The
            // action nodes that directly follow it are gathered into one
            // HeroActionsSimultaneously.
            bool isSimultaneousStart = (
                actionNode.Name == "action" &&
                actionNode.Attributes["skill_code"] != null &&
                actionNode.Attributes["skill_code"].Value == "200059" // 同時攻撃★
                );

            if (isSimultaneousStart)
            {
                // The opening node must be the turn's first hero action, so it becomes the main
                // actor. The gathered actions are never main actors.
                Util.Assert(mainActorCounter == 0);
                _actionQueue.Enqueue(new HeroAction(actionNode, mainActorCounter++ == 0));

                float nextStartDelay = 0.0f;
                List<HeroAction> heroActionList = new List<HeroAction>();
                i++;
                for (; i < turnNode.ChildNodes.Count; i++)
                {
                    actionNode = turnNode.ChildNodes[i];
                    if (actionNode.Name == "action")
                    {
                        // The gathered actions start with staggered hit delays: the first gets 0.0
                        // s, the second 0.6 s, the third 1.2 s, and so on.
                        heroActionList.Add(new HeroAction(actionNode, mainActorCounter++ == 0, nextStartDelay));
                        nextStartDelay += 0.6f;
                    }
                    else
                    {
                        /// action node以外が出現したら、終了
                        break;
                    }
                }
                if (heroActionList.Count > 0)
                {
                    _actionQueue.Enqueue(new HeroActionsSimultaneously(heroActionList));
                }
                // If the group ran to the end of the children, the walk stops. Otherwise
                // actionNode is the non-action node that ended the group, and it falls through to
                // the switch below so it is still handled.
                if (i >= turnNode.ChildNodes.Count) 
                {
                    break;
                }
            }
            
            switch (actionNode.Name)
            {
                case "catapult":
                case "state_update":
                    break;
                // Only the last action_order node is kept. Activate applies it to the battle UI
                // when the turn starts.
                case "action_order":
                    _actionOrderIidListStr = actionNode.Attributes["iid_list"].Value;
                    break;
                // Counter attacks are queued as ordinary hero actions. The first hero action of
                // the turn, of either kind, becomes the main actor.
                case "action":
                case "counter_attack":
                    _actionQueue.Enqueue(new HeroAction(actionNode, mainActorCounter++ == 0));
                    break;
                case "state_update_post":
                    break;
                case "assert_list":
                case "logs":
                    break;
                default:
                    Util.Assert(false);
                    break;
            }
        }
        XmlNodeList stateUpdatePostNodeList = turnNode.SelectNodes("./state_update_post");
        if (stateUpdatePostNodeList.Count > 0)
        {
            Util.Assert(stateUpdatePostNodeList.Count == 1);
            _actionQueue.Enqueue(new StateUpdateAction(stateUpdatePostNodeList[0]));
        }
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// Must run on an inactive turn whose queue is not empty. It applies the action order, then
    /// dequeues the first action and activates it.
    /// </summary>
    public void Activate()
    {
        Util.Assert(IsActive() == false);
        _isActive = true;

        Util.Assert(_actionQueue.Count > 0);
        Util.Assert(_curAction == null);

        if (_actionOrderIidListStr != null)
        {
            Pj1._battlePlayer._newBattleUi.ApplyActionOrder(_actionOrderIidListStr);
        }
        
        _curAction = _actionQueue.Dequeue() as BaseAction;
        _curAction.Activate();
    }
    /// <summary>
    /// Drops any actions still queued, so a turn stopped early never runs them.
    /// </summary>
    public void Deactivate()
    {
        const bool shouldBeTrue = true;
        Util.Assert(IsActive() == shouldBeTrue);

        _actionQueue.Clear();
        _isActive = false;
    }
    /// <summary>
    /// A turn ends when no current action remains. Update clears _curAction only after the queue
    /// has run dry.
    /// </summary>
    public bool IsEnd()
    {
        const bool shouldBeTrue = true;
        Util.Assert(IsActive() == shouldBeTrue);

        if (_curAction == null)
        {
            Util.Assert(_actionQueue.Count == 0);
            return true;
        }
        return false;
    }
    /// <summary>
    /// When the current action ends, it is deactivated and the next one is activated and updated in
    /// the same frame. After the last one, _curAction becomes null and IsEnd turns true. Calling
    /// Update on an ended turn trips the assert.
    /// </summary>
    public void Update()
    {
        Util.Assert(IsEnd() == false);

        if (_curAction.IsEnd() == true)
        {
            _curAction.Deactivate();
            if (_actionQueue.Count > 0)
            {
                _curAction = _actionQueue.Dequeue() as BaseAction;
                _curAction.Activate();
            }
            else
            {
                _curAction = null;
            }
        }
        if (_curAction != null)
        {
            _curAction.Update();
        }
    }
}
/// <summary>
/// Pools battle effect GameObjects by resource name. Play takes an object from the unused pool, or
/// creates one, and tracks it as playing. Update returns finished objects to the pool and keeps the
/// rest following their anchor transforms. Mirrored plays use a "_r" resource when one exists and
/// flip the x scale otherwise.
/// </summary>
public class BattleFxMgr
{
    public class PlayingFx
    {
        /// <summary>
        /// PlayingFx pairs a live effect object with an optional transform to follow, and with
        /// whether its x scale was flipped.
        /// </summary>
        public GameObject _fxGo;
        public Transform _posTr;
        public bool _isMirrored;
        public PlayingFx(GameObject fxGo)
        {
            _fxGo = fxGo;
        }
        public PlayingFx(GameObject fxGo, Transform posTr)
        {
            _fxGo = fxGo;
            _posTr = posTr;
        }
    }
    /// <summary>
    /// Effect objects currently playing, keyed by the resource name they were taken from.
    /// </summary>
    Dictionary<string, List<PlayingFx>> _playingFxDict = new Dictionary<string, List<PlayingFx>>();
    /// <summary>
    /// Inactive effect objects ready for reuse, keyed by resource name.
    /// </summary>
    Dictionary<string, List<GameObject>> _unusedFxDict = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Depth offset per resource name. It is taken from the z of the last object created or copied
    /// under that name and added to every position the effect is placed at.
    /// </summary>
    Dictionary<string/*srcFxName*/, float/*Z-position*/> _zDict = new Dictionary<string, float>();
    /// <summary>
    /// Cache recording whether a "_r" mirror resource exists for a name, so the resource is loaded
    /// only once per name.
    /// </summary>
    Dictionary<string/*srcFxName*/, bool> _mirrorResourceExistDict = new Dictionary<string, bool>();
    const string kMirrorFxNamePost = "_r";

    public BattleFxMgr()
    {
    }

    /// <summary>
    /// Destroys every pooled and playing object and then unloads unused assets. The depth and
    /// mirror caches are kept.
    /// </summary>
    public void Clear()
    {
        foreach (List<PlayingFx> playingFxList in _playingFxDict.Values)
        {
            foreach (PlayingFx playingFx in playingFxList)
            {
                GameObject.Destroy(playingFx._fxGo);
            }
            playingFxList.Clear();
        }
        _playingFxDict.Clear();

        foreach (List<GameObject> unusedFxList in _unusedFxDict.Values)
        {
            foreach (GameObject unusedFxGo in unusedFxList)
            {
                GameObject.Destroy(unusedFxGo);
            }
            unusedFxList.Clear();
        }
        _unusedFxDict.Clear();

        ResourcesBundle.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fills the unused pool for a name up to loadCount. An empty pool gets one object loaded from
    /// the resource plus loadCount - 1 copies of it; otherwise copies of the first pooled object
    /// are added. Example: 3 pooled with loadCount 10 gives 7 copies.
    /// </summary>
    public void Preload(string fxName, bool checkMirrorRes = true, int loadCount = 10)
    {
        List<GameObject> unusedFxList = GetUnusedFxList(fxName);
        if (unusedFxList.Count >= loadCount)
        {
            return;
        }

        if (unusedFxList.Count == 0)
        {
            GameObject newFxGo = CreateFxGameObject(fxName);
            newFxGo.SetActive(false);
            unusedFxList.Add(newFxGo);
            for (int i = 0; i < loadCount - 1; ++i)
            {
                GameObject tmpFxGo = CopyFxGameObject(fxName, newFxGo);
                tmpFxGo.SetActive(false);
                unusedFxList.Add(tmpFxGo);
            }
        }
        else
        {
            /// Resources.Loadとは異なり setActive(false) delete-free なので、追加loopを実施
            for (int i = unusedFxList.Count; i < loadCount; ++i)
            {
                GameObject tmpFxGo = CopyFxGameObject(fxName, unusedFxList[0]);
                tmpFxGo.SetActive(false);
                unusedFxList.Add(tmpFxGo);
            }
        }

        // The mirror variant is preloaded with checkMirrorRes false, which stops it looking for
        // its own mirror. It always uses a count of 10.
        if (checkMirrorRes == true && IsMirrorResourceExist(fxName) == true)
        {
            string kMirrorFxName = fxName + kMirrorFxNamePost;
            Preload(kMirrorFxName, false, 10);
        }
    }

    /// <summary>
    /// Loads "BattleFx/&lt;name&gt;_r" once per name, then answers from the cache.
    /// </summary>
    bool IsMirrorResourceExist(string fxName)
    {
        if(_mirrorResourceExistDict.ContainsKey(fxName))
        {
            return _mirrorResourceExistDict[fxName];
        }
        if (null != ResourcesBundle.Load(string.Format("BattleFx/{0}", fxName + kMirrorFxNamePost)))
        {
            _mirrorResourceExistDict[fxName] = true;
        }
        else
        {
            _mirrorResourceExistDict[fxName] = false;
        }
        return _mirrorResourceExistDict[fxName];
    }

    GameObject CreateFxGameObject(string fxName)
    {
        // The depth offset is recorded from the freshly created instance.
        GameObject fxGo = Util.CreateGameObject(ResourcesBundle.Load(string.Format("BattleFx/{0}", fxName)));
        _zDict[fxName] = fxGo.transform.position.z;
        return fxGo;
    }

    GameObject CopyFxGameObject(string fxName, GameObject obj)
    {
        GameObject fxGo = Util.CreateGameObject(obj);
        _zDict[fxName] = fxGo.transform.position.z;
        return fxGo;
    }

    /// <returns>Particleの場合は，再生終了時間 / その他は-1.0f</returns>
    public float Play(string srcFxName, Transform posTr, int srcDir = +1)
    {
        return Play(srcFxName, Vector3.zero, srcDir, posTr);
    }

    /// <summary>
    /// Example with srcDir -1: if "hit_r" exists, "hit_r" plays unflipped. Otherwise "hit" plays
    /// with its x scale negated. When posTr is given, its position overrides pos. The return value
    /// is the particle duration, or -1 when the object has no ParticleSystem.
    /// </summary>
    public float Play(string srcFxName, Vector3 pos, int srcDir = +1, Transform posTr = null)
    {
        string playFxName = srcFxName;
        int playDir = srcDir;
        if (playDir == -1 && IsMirrorResourceExist(srcFxName) == true)
        {
            playFxName += kMirrorFxNamePost;
            playDir = +1;
        }

        GameObject fxGo = null;
        // Pooled objects are taken from the front of the list. A new object is created only when
        // the pool is empty.
        List<GameObject> unusedFxList = GetUnusedFxList(playFxName);
        if (unusedFxList.Count > 0)
        {
            fxGo = unusedFxList[0];
            unusedFxList.RemoveAt(0);
        }
        else
        {
            fxGo = CreateFxGameObject(playFxName);
        }

        if (fxGo.activeInHierarchy == false)
        {
            fxGo.SetActive(true);
        }
        // Spine effects are restarted from "Ani_Start", because a pooled object may still hold its
        // previous animation state.
        if (fxGo.GetComponent<SkeletonAnimation>() == true)
        {
            Ani.Play(fxGo.GetComponent<SkeletonAnimation>(), "Ani_Start");
        }
        Vector3 fxPos = (posTr != null) ? posTr.position : pos;
        // The z of the given position is shifted by the resource's recorded depth offset.
        fxPos.z += _zDict[playFxName];
        fxGo.transform.position = fxPos;

        // The x scale is negated on a mirrored play and restored when the object returns to the
        // unused pool.
        if (playDir == -1)
        {
            Vector3 scale = fxGo.transform.localScale;
            scale.x *= -1.0f;
            fxGo.transform.localScale = scale;
        }

        if (_playingFxDict.ContainsKey(playFxName) == false)
        {
            _playingFxDict.Add(playFxName, new List<PlayingFx>());
        }
        List<PlayingFx> playingFxList = _playingFxDict[playFxName];
        // The playing list is keyed by the name actually played. Update therefore returns the
        // object to the pool for that same name, for example "hit_r" rather than "hit".
        playingFxList.Add(new PlayingFx(fxGo, posTr) { _isMirrored = (playDir == -1) });

        float fxDur = -1.0f;
        if (fxGo.GetComponent<ParticleSystem>() == true)
        {
            fxDur = fxGo.GetComponent<ParticleSystem>().duration;
        }
        return fxDur;
    }
    /// <summary>
    /// Decides when an effect is finished. A SkeletonAnimation ends when its animation stops, and a
    /// ParticleSystem ends when it is no longer alive. A BoneAnimation is always treated as
    /// playing, so Update never returns it to the pool; only Clear destroys it. Any other object
    /// trips the assert.
    /// </summary>
    static bool IsFxPlaying(GameObject fxGo)
    {
        const bool kPlaying = true;

        bool ret = kPlaying;
        if (fxGo.GetComponent<SkeletonAnimation>() == true)
        {
            if (Ani.IsPlaying(fxGo.GetComponent<SkeletonAnimation>()) == false)
            {
                Util.Print(string.Format("SkeletonAnimation Fx({0}) Done.", fxGo.name));
                ret = !kPlaying;
            }
        }
        else if (fxGo.GetComponent<ParticleSystem>() == true)
        {
            if (fxGo.GetComponent<ParticleSystem>().IsAlive() == false)
            {
                Util.Print(string.Format("ParticleSystem Fx({0}) Done.", fxGo.name));
                ret = !kPlaying;
            }
        }
        else if (fxGo.GetComponent<SmoothMoves.BoneAnimation>() == true)
        {
        }
        else
        {
            Util.Assert(false);
        }
        return ret;
    }

    /// <summary>
    /// Creates an empty pool list for a name on first use, so callers always get a list back.
    /// </summary>
    List<GameObject> GetUnusedFxList(string fxName)
    {
        if (_unusedFxDict.ContainsKey(fxName) == false)
        {
            _unusedFxDict.Add(fxName, new List<GameObject>());
        }
        return _unusedFxDict[fxName];
    }

    /// <summary>
    /// Adding to _unusedFxDict here does not change _playingFxDict, the dictionary being
    /// enumerated. Only the value lists are edited.
    /// </summary>
    public void Update()
    {
        foreach (KeyValuePair<string/*FxName*/, List<PlayingFx>> kvp in _playingFxDict)
        {
            string fxName = kvp.Key;
            List<PlayingFx> playingFxList = kvp.Value;

            // The index advances only when nothing was removed. RemoveAt shifts the following
            // entries down into slot i.
            for (int i = 0; i < playingFxList.Count; )
            {
                PlayingFx playingFx = playingFxList[i];
                if (IsFxPlaying(playingFx._fxGo) == false)
                {
                    playingFx._fxGo.SetActive(false);
                    // Undoes the flip applied by Play, so the pooled object comes back with its
                    // original x scale.
                    if (playingFx._isMirrored)
                    {
                        Vector3 scale = playingFx._fxGo.transform.localScale;
                        scale.x *= -1.0f;
                        playingFx._fxGo.transform.localScale = scale;
                    }
                    playingFxList.RemoveAt(i);
                    GetUnusedFxList(fxName).Add(playingFx._fxGo);
                }
                else
                {
                    // Still-playing effects that have an anchor follow it every frame, keeping the
                    // same depth offset.
                    if (playingFx._posTr != null)
                    {
                        Vector3 pos = playingFx._posTr.position;
                        pos.z += _zDict[fxName];
                        playingFx._fxGo.transform.position = pos;
                    }                    
                    ++i;
                }
            }
        }
    }
}
