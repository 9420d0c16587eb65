using System;

/// <summary>
/// One step of a turn: a hero action, a leader skill, a state update or the catapult shot.
/// </summary>
public abstract class BaseAction
{
	public enum Type
	{
		HeroAction,
		HeroActionsSimultaneously,
		LeaderSkill,
		Move,
		Catapult,
	}

	public BtHero _btHero;
	// Sp (or mp) the hero holds once the action has hit; -1 leaves it unchanged.
	public int _sp;
	bool _isActive;

	public BaseAction(BtHero btHero, int sp)
	{
		_btHero = btHero;
		_sp = sp;
	}

	public abstract Type GetActionType();
	public abstract void Update();
	public abstract bool IsEnd();

	public bool IsActive()
	{
		return _isActive;
	}

	public virtual void Activate()
	{
		Util.Assert(_isActive == false);
		_isActive = true;
	}

	public virtual void Deactivate()
	{
		_isActive = false;
	}
}
