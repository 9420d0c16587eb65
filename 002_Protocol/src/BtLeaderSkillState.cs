/*
 * Plays leader skill actions one after another: Init builds a LeaderSkillAction per node and keeps
 * only those with targets, Activate starts the first, Update advances the index as each ends and
 * starts the next, and IsEnd turns true once the index passes the list.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml;

public class BtLeaderSkillState : BtBaseState
{	
	int _curLsActionIdx;
	ArrayList _lsActionList = new ArrayList();
	
	public BtLeaderSkillState(BattlePlayer battle) : base(battle) 
	{
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.LeaderSkill;
	}

	public void Init(XmlNodeList leaderSkillNodeList)
	{
		// Init expects an empty list, so Uninit must clear it before the state is reused.
		Util.Assert(_lsActionList.Count == 0, string.Empty);
		
		foreach(XmlNode current in leaderSkillNodeList)
		{
			int leaderSkillUnitId = Convert.ToInt32(current.Attributes["hero_iid"].Value);

			BtHero caster = Pj1._battlePlayer.GetHero(leaderSkillUnitId.ToString());
			
			// The caster's current sp is captured when the action is built.
			LeaderSkillAction lsAction = new LeaderSkillAction(caster, caster._sp);
			lsAction.Init(current);
			
			if(lsAction._targetGroupList.Count > 0 )
			{
				_lsActionList.Add(lsAction);
			}
			else
			{
				lsAction.Uninit();
				lsAction = null;
			}
		}
	}

	public override void Uninit()
	{
		base.Uninit();
		
		foreach(LeaderSkillAction current in _lsActionList)
		{
			current.Uninit();
		}
		_lsActionList.Clear();
	}
	
	public override void Activate()
	{
		base.Activate();
		
		_curLsActionIdx = 0;
		if( _curLsActionIdx < _lsActionList.Count )
		{
			LeaderSkillAction curAction = _lsActionList[_curLsActionIdx] as LeaderSkillAction;
			curAction.Activate();
		}
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		// Finished actions were already deactivated in Update, so only the one at the current
		// index can need stopping.
		if(_curLsActionIdx < _lsActionList.Count )
		{
			LeaderSkillAction curAction = _lsActionList[_curLsActionIdx] as LeaderSkillAction;
			if(curAction.IsActive() )
			{
				curAction.Deactivate();
			}
		}
	}

	public override void Update()
	{
		if( this.IsEnd())
		{
			return;
		}

		LeaderSkillAction curAction = _lsActionList[_curLsActionIdx] as LeaderSkillAction;
		curAction.Update();
		
		if(curAction.IsEnd())
		{
			curAction.Deactivate();
			++_curLsActionIdx;

			if( _curLsActionIdx < _lsActionList.Count )
			{
				LeaderSkillAction nextAction = _lsActionList[_curLsActionIdx] as LeaderSkillAction;
				nextAction.Activate();
			}
		}
	}
	
	public override bool IsEnd()
	{
		// An empty list makes the state end at once, and Update then returns before indexing.
		if(0 <= _curLsActionIdx && _curLsActionIdx < _lsActionList.Count)
		{
			return false;
		}
		
		return true;
	}
}
