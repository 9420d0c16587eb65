/*
 * Plays the siege catapult's shot as a battle action. Activate starts the Attack animation and
 * sound and sets the hit at half the animation's length. Update applies each wall's damage and hp
 * from the node once. The action ends when the full animation length has passed after Activate.
 */
using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// The catapult of a siege battle shoots: its attack animation plays, then every wall in the node
/// takes its damage.
/// </summary>
public class CatapultAction : BaseAction
{
	XmlNode _catapultNode;
	float _hitTime;
	float _endTime;
	bool _isHit;

	public CatapultAction(XmlNode catapultNode) : base(null, -1)
	{
		_catapultNode = catapultNode;
	}

	public override BaseAction.Type GetActionType() { return BaseAction.Type.Catapult; }

	public override void Activate()
	{
		base.Activate();
		SkeletonAnimation skelAni = Pj1._battlePlayer._btCatapult._catapultGo.GetComponent<SkeletonAnimation>();
		float dur = Ani.GetDur(skelAni, "Attack", 1f);
		Ani.Play(skelAni, "Attack", "Idle");
		Pj1._soundMgr.AddSound("sfx_catapult");
		// For example, with a 1.2 s Attack the walls are hit 0.6 s after Activate and the action
		// ends at 1.2 s.
		_hitTime = Time.time + dur * 0.5f;
		_endTime = Time.time + dur;
		_isHit = false;
	}

	public override void Update()
	{
		if (_isHit == false && Time.time >= _hitTime)
		{
			_isHit = true;
			foreach (XmlNode wallNode in _catapultNode.SelectNodes(".//wall"))
			{
				BtWall wall = Pj1._battlePlayer.GetWall(wallNode.Attributes["iid"].Value);
				// The damage is passed negated so ApplyHpChange plays the hit effect, and the
				// node's hp becomes the wall's new hp.
				wall.ApplyHpChange(-Util.ToInt32(wallNode.Attributes["damage"].Value), Util.ToInt32(wallNode.Attributes["hp"].Value));
			}
		}
	}

	public override bool IsEnd()
	{
		return _isHit && Time.time >= _endTime;
	}
}
