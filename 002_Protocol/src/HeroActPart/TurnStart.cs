/*
 * Shows the start of a hero's turn as a fixed-length pause. Activate sets an end time
 * kHeroActPartTurnStartDur seconds ahead, and IsEnd, which asserts the part is active, returns
 * true once Time.time reaches that end time.
 */
using UnityEngine;

namespace HeroActPart
{
	//! ターンの行動を説明的に見せるために作った自分。
	public class TurnStart : Base
	{
		private HeroAction _parentAction;
		
		private float _endTime;

		public TurnStart( HeroAction parentAction )
		{
			_parentAction = parentAction;
		}
		
		public override HeroActPartType GetHeroActPartType()
		{
			return HeroActPartType.TurnStart;
		}
		
		public override void Activate()
		{
			base.Activate();

			_endTime = Time.time + BattleSetting.kHeroActPartTurnStartDur;
		}
 
		public override void Deactivate()
		{
			base.Deactivate();
		}

		public override bool IsEnd()
		{
			bool isActive = true;
			Util.Assert( IsActive() == isActive );

			if ( Time.time >= _endTime ) {
				return true;
			} else {
				return false;
			}
		}
	}
}
