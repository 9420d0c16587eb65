/*
 * Helpers that TargetAct uses to turn target XML into timed effects. They choose attack animations
 * by relative position, charge SP for a skill, and convert viewer frame counts into absolute hit
 * times. OnActionTarget handles one target entity: it starts its hero or cell animation, queues
 * death and event-damage data, and returns the time at which TargetAct.Update applies the hit.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Globalization;

//! 対象行為計算処理。
public class TargetActUtil
{
	//! 対象相対位置。
	public enum TargetRelativePos { None, Front, Up, Down };
	
	/// <summary>
	/// Only orthogonal neighbours get a direction. At a Manhattan distance of 1, a smaller y is Up,
	/// a larger y is Down and the same y is Front. Example: hero (2,1) with target (2,0) gives Up,
	/// while (3,0) is diagonal at distance 2 and gives None.
	/// </summary>
	public static TargetActUtil.TargetRelativePos GetTargetRelativePos( BtPos heroPos, BtPos targetPos )
	{
		if ( Mathf.Abs( heroPos._x - targetPos._x ) + Mathf.Abs( heroPos._y - targetPos._y ) == 1 ) { // 上下左右に隣接している。
			if ( targetPos._y < heroPos._y ) { // 対象は上。
				return TargetActUtil.TargetRelativePos.Up;
			} else if ( targetPos._y > heroPos._y ) { // 対象は下。
				return TargetActUtil.TargetRelativePos.Down;
			} else {									// 対象は前。
				return TargetActUtil.TargetRelativePos.Front;
			}
		} else { // 上下左右に隣接していない場合は射程外とみなす。
			return TargetActUtil.TargetRelativePos.None;
		}
	}

	/// <summary>
	/// A close attack by a long-range attacker always uses Attack_C. Otherwise a plain Attack
	/// becomes Attack_F, and for the Specialist class an Up or Down target turns it into Attack_U
	/// or Attack_D. Other names pass through unchanged.
	/// </summary>
	public static string GetAttackAniName( int heroClass, TargetActUtil.TargetRelativePos targetRelativePos, string defaultAniName, bool isLongRangeAttackerCloseAttack )
	{
		if ( isLongRangeAttackerCloseAttack ) {
			return "Attack_C";
		}
	
		string newAniName = defaultAniName;
		if ( newAniName == "Attack" ) {
			newAniName = "Attack_F";
			if ( heroClass == BattleSetting.kClassType_Specialist ) {// 特攻系はちょっと冗長だけど、攻撃モーションを変える。
				if ( targetRelativePos == TargetActUtil.TargetRelativePos.Up ) {
					newAniName = "Attack_U";
				} else if ( targetRelativePos == TargetActUtil.TargetRelativePos.Down ) {
					newAniName = "Attack_D";
				}
			}
		}
		return newAniName;
	}
	
	/// <summary>
	/// Magician and Supporter pay their skill cost only when it is positive. A result below 0 is
	/// clamped to 0 with an error log; for example, sp 20 with cost 30 logs an error and gives 0.
	/// Any other class fails the assert and leaves spNew unchanged.
	/// </summary>
	public static void SpConsumption( BtHero hero )
	{
		// SP消費。
		int spNew = hero._sp;

		switch ( hero._classType ) {
		case BattleSetting.kClassType_Warrior:
		case BattleSetting.kClassType_Specialist:
			{
				// These classes pay a full gauge, floored at 0.
				spNew = Math.Max( hero._sp - BtUtil.kMaxSp, 0 );
			}
			break;
			
		case BattleSetting.kClassType_Magician:
		case BattleSetting.kClassType_Supporter:
			{
				if ( hero._skillCost > 0 ) {
					spNew = hero._sp - hero._skillCost;
					
					if ( spNew < 0 ) {
						Debug.LogError( string.Format( "sp error. newSp({0}) = hero._sp({1}) - hero._skillCost({2})", spNew, hero._sp, hero._skillCost ) );
						spNew = 0;
					}
				}
			}
			break;
			
		default:
			{
				Util.Assert( false, hero._classType.ToString() );
			}
			break;
		}
		
		if ( spNew != hero._sp ) { // 変更があった場合のみ戦力ゲージの表示を更新する！！！
			hero.SetSp( spNew, false );
		}
	}
	
	/// <summary>
	/// Returns an absolute time: now, plus preDur, plus the ani frame count at 30 frames per
	/// second. Example: preDur 0.5 and frame 15 give Time.time + 1.0.
	/// </summary>
	public static float GetHitTime( float preDur, XmlNode targetHeroNode )
	{
		XmlNode targetHeroAniNode = targetHeroNode[ "ani" ];
		float hitTime = Time.time + preDur + Convert.ToSingle( targetHeroAniNode.Attributes[ "frame" ].Value, CultureInfo.InvariantCulture ) / 30f;
		return hitTime;
	}

	/// <summary>
	/// Starts the animation for one target entity and returns its hit time. For a hero, the hit
	/// time is the value returned by OnActionTargetHero. For a cell or any other name, it stays the
	/// GetHitTime result.
	/// </summary>
	public static float OnActionTarget(
		HeroActPart.TargetAct targetActObj
		,float preDur
		,XmlNode targetEntityNode
		,XmlNode viewerTargetHeroNode
		,TargetActUtil.TargetRelativePos targetRelativePos
		,int targetIdx
	)
	{
		BtHero actionHeroObj = targetActObj._parentAction._btHero;
		
		float hitTime = GetHitTime( preDur, viewerTargetHeroNode );
	
		if ( targetEntityNode.Name == "hero" ) {
			string targetHeroIid = targetEntityNode.Attributes[ "iid" ].Value;
			BtHero targetHeroObj = Pj1._battlePlayer.GetHero( targetHeroIid );
			
			BtUtil.TargetHeroActionExceptionType targetHeroActionExceptionType = BtUtil.GetTargetHeroActionExceptionType( targetEntityNode );		
		
			// When present, the hp attribute overrides the hero's stored HP.
			int currHp = targetEntityNode.Attributes[ "hp" ] != null ? Util.ToInt32( targetEntityNode.Attributes[ "hp" ].Value ) : targetHeroObj._hp;
			
			BtHero.HpVarType hpVarType = BtHero.HpVarType.Invalid;
			int hpVarValue = 0;
			int extraHpVarValue = 0;
			// damage or damage_ex makes this a Damage change. heal must not appear together with
			// them, and it makes this a Heal change.
			if ( targetEntityNode.Attributes[ "damage" ] != null || targetEntityNode.Attributes[ "damage_ex" ] != null ) {				
				hpVarType = BtHero.HpVarType.Damage;
				if ( targetEntityNode.Attributes[ "damage" ] != null ) {
					hpVarValue = Util.ToInt32( targetEntityNode.Attributes[ "damage" ].Value );
				}
				if ( targetEntityNode.Attributes[ "damage_ex" ] != null ) {
					extraHpVarValue = Util.ToInt32( targetEntityNode.Attributes[ "damage_ex" ].Value );
				}
			}
			
			if ( targetEntityNode.Attributes[ "heal" ] != null ) {
				Util.Assert( hpVarType == BtHero.HpVarType.Invalid );
				hpVarType = BtHero.HpVarType.Heal;
				hpVarValue = Util.ToInt32( targetEntityNode.Attributes[ "heal" ].Value );
			}

			// Only an evade value of exactly 1 counts as a miss.
			bool isMiss = targetEntityNode.Attributes[ "evade" ] != null && targetEntityNode.Attributes[ "evade" ].Value == "1" ? true : false;
			
			// 必殺技かどうかを渡しております。
			bool isSkillAction = targetActObj._parentAction._skillCode != 0;
			
			float animDur = HtHeroActionViewer.OnActionTargetHero( preDur, actionHeroObj._classType, Util.GetHeroPersonCode( actionHeroObj._heroCode ), targetRelativePos, actionHeroObj._heroCmpt, targetHeroObj._heroCmpt, viewerTargetHeroNode, currHp, targetHeroObj._maxHp, hpVarType, hpVarValue, extraHpVarValue, targetActObj._parentAction._isCritical, isMiss, isSkillAction, targetIdx, targetEntityNode, targetHeroActionExceptionType );
			hitTime = animDur;
			
			// A target left with no HP queues a death event 0.5 s after its animation time.
			if ( currHp <= 0 ) { // 死んだ。
				Pj1._battlePlayer.RegisterBattleEvent( new BattleEvent( BattleEvent.Type.Death, targetHeroIid, animDur + 0.5f ) ); // タイミングはちょいおそ目のアニメ終了後！！！！
			}
			
			// Each evt child queues event damage data, triggered 0.3 s after this target's start
			// time.
			XmlNodeList evtNodeList = targetEntityNode.SelectNodes( "./evt" );
			foreach ( XmlNode evtNode in evtNodeList  ) {
				string evtDescStr = evtNode.Attributes[ "desc" ].Value;
				HtHeroActionViewer.EventDamageData eventDamageDataObj = new HtHeroActionViewer.EventDamageData();
				eventDamageDataObj._triggerTime = Time.time + preDur + 0.3f;
				eventDamageDataObj._evtDescData = new EvtDescData( evtDescStr );
				eventDamageDataObj._viewerTargetHeroNode = viewerTargetHeroNode;
				HtHeroActionViewer._eventDamageDataList.Add( eventDamageDataObj );
			}
		} else if ( targetEntityNode.Name == "cell" ) {
			// dirX is the opposite of the attacker's facing, which is taken from the sign of
			// DirDependent's x scale.
			int actionHeroDirX = actionHeroObj._heroCmpt.transform.Find( "DirDependent" ).transform.localScale.x > 0f ? +1 : -1;
			int dirX = actionHeroDirX == +1 ? -1 : 1;

			int x = Util.ToInt32( targetEntityNode.Attributes[ "x" ].Value );
			int y = Util.ToInt32( targetEntityNode.Attributes[ "y" ].Value );
			Vector3 scrPos = Util.GetScrPos( x, y, 1f );

			HtHeroActionViewer.OnActionTargetCell( preDur, viewerTargetHeroNode, scrPos, dirX, targetIdx );
		}
		
		return hitTime;
	}
		
}
