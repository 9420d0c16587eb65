/*
 * Identifies a skill state by attacker, target and skill code. The operators treat two values as
 * equal only when all three fields match.
 */
using UnityEngine;

public struct StateSkillId
{
	public int _attackerIid;
	public int _targetIid;
	public int _skillCode;

	public StateSkillId(int attackerIid, int targetIid, int skillCode)
	{
		_attackerIid = attackerIid;
		_targetIid = targetIid;
		_skillCode = skillCode;
	}
	
	public static bool operator == (StateSkillId a, StateSkillId b)
	{
		// All three fields must agree, so (1,2,100) and (1,3,100) are unequal.
		if(	a._attackerIid == b._attackerIid &&
		   	a._targetIid == b._targetIid &&
		   	a._skillCode == b._skillCode)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool operator != (StateSkillId a, StateSkillId b)
	{
		return ! (a == b);
	}
}
