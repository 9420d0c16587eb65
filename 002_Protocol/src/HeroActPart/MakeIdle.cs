/*
 * A hero action part that plays the hero's idle animation when activated and reports itself
 * finished at once, so the action moves on.
 */
namespace HeroActPart
{
	//! 対象のない行動の最後に待機モーションへ戻す。
	public class MakeIdle : Base
	{
		private HeroAction _parentAction;

		public MakeIdle( HeroAction parentAction )
		{
			_parentAction = parentAction;
		}

		public override HeroActPartType GetHeroActPartType()
		{
			return HeroActPartType.MakeIdle;
		}

		public override void Activate()
		{
			base.Activate();
			Ani.Play( _parentAction._btHero.GetHeroSkelAni(), HeroAction.kIdleAniName );
		}

		public override bool IsEnd()
		{
			return true;
		}
	}
}
