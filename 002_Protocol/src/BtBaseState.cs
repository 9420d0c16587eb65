/*
 * Abstract base for the battle flow states: subclasses report their Type, advance in Update and
 * signal completion through IsEnd, while Activate and Deactivate must alternate, as the asserts on
 * _isActive require.
 */
using System;
using UnityEngine;

public abstract class BtBaseState
{
	public enum Type
	{
		Invalid,

		Prepare,
		LeaderSkill,
		Turn,
		BattleEndProtocolState,
		Finale,
		Result,
	}

	public BattlePlayer _battle;
	bool _isActive;

	public abstract Type GetStateType();
	public abstract void Update();
	public abstract bool IsEnd();

	public BtBaseState(BattlePlayer battle)
	{
		this._battle = battle;
	}

	public virtual void Uninit()
	{
	}
	
	public virtual void Activate()
	{
		Util.Assert(!this._isActive, string.Empty);
		this._isActive = true;
	}
	
	public virtual void Deactivate()
	{
		bool b = true; 
		Util.Assert(this._isActive == b, string.Empty);
		this._isActive = false;
	}
	
	public bool IsActive()
	{
		return this._isActive;
	}
}
