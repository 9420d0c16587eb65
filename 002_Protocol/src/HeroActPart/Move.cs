/*
 * A hero action part that walks the hero to one cell: Activate marks the cell and sets when the
 * walk may start, Update starts the hero's mover once that time has come, and IsEnd waits for the
 * mover to stop. Deactivate takes the mark off again.
 */
using UnityEngine;

namespace HeroActPart
{
	//! 行動前の移動。移動先のセルを光らせてから歩かせる。
	public class Move : Base
	{
		private HeroAction _parentAction;
		private BtPos _nextPos;
		private bool _isTurnMainActor;
		private bool _hasTargetAct;
		private float _moveStartTime;
		private bool _isMoveStarted;

		public Move( HeroAction parentAction, BtPos nextPos, bool isTurnMainActor, bool hasTargetAct )
		{
			_parentAction = parentAction;
			_nextPos = nextPos;
			_isTurnMainActor = isTurnMainActor;
			_hasTargetAct = hasTargetAct;
		}

		public override HeroActPartType GetHeroActPartType()
		{
			return HeroActPartType.Move;
		}

		bool IsRealMove()
		{
			// There is no walk when no target cell was given or the hero already stands on it.
			return _nextPos != BtPos.kInvalid && _nextPos != _parentAction._btHero.GetPos();
		}

		public override void Activate()
		{
			base.Activate();

			_isMoveStarted = false;
			_moveStartTime = Time.time;
			if ( IsRealMove() ) {
				// The main actor shows its path cell first; other heroes (pushed or pulled) move at once.
				if ( _isTurnMainActor ) {
					Pj1._battlePlayer._fieldMark.OnMark( _nextPos, BattleSetting.kMoveCellColor );
					// This delays the walk so the marked cell shows for the highlight duration
					// first.
					_moveStartTime += BattleSetting.kHeroActPartHighlightMovePathCellDur;
				}
			}
		}

		public override void Deactivate()
		{
			base.Deactivate();
			// The mark is taken off for any valid cell, whether or not Activate marked it.
			if ( _nextPos != BtPos.kInvalid ) {
				Pj1._battlePlayer._fieldMark.OffMark( _nextPos );
			}
		}

		public override void Update()
		{
			if ( _isMoveStarted == false && IsRealMove() && Time.time >= _moveStartTime ) {
				_isMoveStarted = true;
				// Without a following target part the hero goes back to idle after the walk.
				_parentAction._btHero._heroMover.Activate( _nextPos, BattleSetting.kHeroActPartMoveDur, "Move", _hasTargetAct ? null : HeroAction.kIdleAniName );
			}
		}

		public override bool IsEnd()
		{
			// A part with nothing to walk ends at once; otherwise it ends only after the walk has
			// started and the mover has gone inactive.
			if ( IsRealMove() == false && _isMoveStarted == false ) {
				return true;
			}
			return _isMoveStarted && _parentAction._btHero._heroMover.IsActive() == false;
		}
	}
}
