/*
 * Drives one targeting step of a hero action. Static factories read the action XML's target
 * elements into TargetAct parts. Activate starts the animations and computes an absolute hit time
 * for each hero, cell or wall entity. Update applies each hit as game time passes it, and
 * Deactivate applies deferred states and clears field marks. The part shares state with its parent
 * HeroAction, the battle player and the static HtTrigger.SkillStartFxBegin fields. Activate must
 * run before Update, because Update depends on the hit times and the _prevTime it sets.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Globalization;

namespace HeroActPart
{
	//! 指定対象空間にアクションを起こせるパーツ
	public class TargetAct : Base
	{
		/// <summary>
		/// The owning action. TargetActUtil reads the action hero, skill code and critical flag
		/// through this public field.
		/// </summary>
		public HeroAction _parentAction;
			
		/// <summary>
		/// The XML target step this part was built from. It selects the viewer action node and the
		/// motion type. Factories that merge all steps into one part pass 0.
		/// </summary>
		private int _targetStep;
		/// <summary>
		/// Position among the parts built by one factory call. Index 0 marks the first part, which
		/// is the only one that consumes SP; the index is also passed to the attacker animation.
		/// </summary>
		private int _targetActIdx;
		/// <summary>
		/// Target entity nodes grouped in sublists. The merging factories keep one sublist per
		/// step, and the others keep a single sublist. It is never null, because the constructor
		/// keeps the empty default when it is given null.
		/// </summary>
		private List< List<XmlNode> > _targetNodesList = new List< List<XmlNode> >();
		/// <summary>
		/// Bitmask of field cells over a 7-by-3 grid, with bit index y*7 + x, as Deactivate reads
		/// it back.
		/// </summary>
		private int _range;

		/// <summary>
		/// Seconds added to every target's animation start time in Activate.
		/// </summary>
		private float _targetHitDelay;

		/// <summary>
		/// Absolute time of the earliest hit. When Update passes this time, it syncs the action
		/// hero's SP.
		/// </summary>
		private float _firstHitTime;
		/// <summary>
		/// Time.time at the end of the last Update or Activate call. Update fires events in the
		/// half-open window from here up to the current time, so each scheduled time fires at most
		/// once.
		/// </summary>
		private float _prevTime;
		/// <summary>
		/// Absolute time after which the part may finish. It is the latest hit time plus a camera
		/// allowance.
		/// </summary>
		private float _endTime;
		private bool _isEnd;
		/// <summary>
		/// Maps each hero node that has a state attribute to the time its state is applied. A value
		/// of -1 defers the state to Deactivate.
		/// </summary>
		private Dictionary<XmlNode, float> _targetStateApplyTimeDict = new Dictionary<XmlNode, float>();
		/// <summary>
		/// Maps each target node to its absolute hit time, and Update applies the hit when time
		/// passes it. Because the dictionary is keyed by node, a node listed twice would make Add
		/// throw.
		/// </summary>
		private Dictionary<XmlNode, float> _targetApplyHitTimeDict = new Dictionary<XmlNode, float>();

		public TargetAct( HeroAction parentAction, int targetStep, int targetActIdx, List< List<XmlNode> > paramTargetNodesList, int range, float targetHitDelay = 0f )
		{
			_parentAction = parentAction;

			_targetStep = targetStep;
			_targetActIdx = targetActIdx;
			// A null list leaves the empty default in place, so the later loops simply see no
			// targets.
			if ( paramTargetNodesList != null ) {
				_targetNodesList = paramTargetNodesList;
			}
			_range = range;
			
			_targetHitDelay = targetHitDelay;
		}
		
		/// <summary>
		/// Finds the target element whose step attribute equals targetStep. For step 0, if there is
		/// no match it falls back to the first target child, so a single unnumbered target counts
		/// as step 0.
		/// </summary>
		public static XmlNode GetTargetNode( XmlNode actionNode, int targetStep )
		{
			XmlNode targetNode = actionNode.SelectSingleNode( string.Format( "./target[@step='{0}']", targetStep ) );
			if ( targetStep == 0 && targetNode == null ) {
				targetNode = actionNode.SelectSingleNode( "./target" );
			}
			return targetNode;
		}

		/// <summary>
		/// Builds one TargetAct per step that has at least one entity, each with that step's own
		/// range and the given hit delay. Steps are read as 0, 1, 2 and so on until one is missing.
		/// The assert checks that the number of target elements equals the number of steps found,
		/// so the steps must run contiguously from 0. targetActIdx counts only the parts actually
		/// created, so an empty step does not use up an index.
		/// </summary>
		public static void New_Normal( HeroAction heroActObj, XmlNode actionNode, List<Base> targetActList, float targetHitDelay = 0f )
		{
			int targetActIdx = 0;

			int targetStep = 0;
			for ( ;; ) {
				XmlNode targetNode = GetTargetNode( actionNode, targetStep );
				if ( targetNode == null ) {
					Util.Assert( actionNode.SelectNodes( "./target" ).Count == targetStep );
					break;
				}
			
				// A missing or empty range attribute gives 0, which marks no cells.
				int range = targetNode.Attributes[ "range" ] != null && targetNode.Attributes[ "range" ].Value.Length > 0 ? Convert.ToInt32( targetNode.Attributes[ "range" ].Value ) : 0;

				List< List<XmlNode> > targetNodesList = new List< List<XmlNode> >();
				targetNodesList.Add( new List<XmlNode>() );
				XmlNodeList targetEntityNodeList = targetNode.SelectNodes( "./*" );
				foreach ( XmlNode targetEntityNode in targetEntityNodeList  ) {
					Util.Assert( targetEntityNode.Name == "hero" || targetEntityNode.Name == "cell" || targetEntityNode.Name == "wall" );
					targetNodesList[ 0 ].Add( targetEntityNode );
				}
				if ( targetNodesList[ 0 ].Count > 0 ) {
					targetActList.Add( new TargetAct( heroActObj, targetStep, targetActIdx++, targetNodesList, range, targetHitDelay ) );
				}

				++targetStep;
			}
		}

		/// <summary>
		/// Builds one TargetAct per entity across all steps, with range 0 and no hit delay. Indices
		/// continue across steps: for example, two heroes in step 0 and one in step 1 get indices
		/// 0, 1 and 2.
		/// </summary>
		public static void New_Rampage( HeroAction heroActObj, XmlNode actionNode, List<Base> targetActList )
		{
			int targetActIdx = 0;

			int targetStep = 0;
			for ( ;; ) {
				XmlNode targetNode = GetTargetNode( actionNode, targetStep );
				if ( targetNode == null ) {
					Util.Assert( actionNode.SelectNodes( "./target" ).Count == targetStep );
					break;
				}
			
				int range = 0;
				XmlNodeList targetEntityNodeList = targetNode.SelectNodes( "./*" );
				foreach ( XmlNode targetEntityNode in targetEntityNodeList  ) {
					Util.Assert( targetEntityNode.Name == "hero" || targetEntityNode.Name == "cell" || targetEntityNode.Name == "wall" );
					
					List< List<XmlNode> > targetNodesList = new List< List<XmlNode> >();
					targetNodesList.Add( new List<XmlNode>() );
					targetNodesList[ 0 ].Add( targetEntityNode );					
					targetActList.Add( new TargetAct( heroActObj, targetStep, targetActIdx++, targetNodesList, range ) );
				}

				++targetStep;
			}
		}
		
		/// <summary>
		/// Merges every step's entities into a single sublist of one part with step 0 and index 0.
		/// The steps' ranges are OR-ed together, so masks 3 and 6 give 7. A part is added even when
		/// no entity was found.
		/// </summary>
		public static void New_OneList( HeroAction heroActObj, XmlNode actionNode, List<Base> targetActList )
		{
			List< List<XmlNode> > targetNodesList = new List< List<XmlNode> >();
			targetNodesList.Add( new List<XmlNode>() );
			
			int range = 0;
			int targetStep = 0;
			for ( ;; ) {
				XmlNode targetNode = GetTargetNode( actionNode, targetStep );
				if ( targetNode == null ) {
					Util.Assert( actionNode.SelectNodes( "./target" ).Count == targetStep );
					break;
				}
				
				int tmpRange = targetNode.Attributes[ "range" ] != null && targetNode.Attributes[ "range" ].Value.Length > 0 ? Convert.ToInt32( targetNode.Attributes[ "range" ].Value ) : 0;
				range |= tmpRange;
				
				XmlNodeList targetEntityNodeList = targetNode.SelectNodes( "./*" );
				foreach ( XmlNode targetEntityNode in targetEntityNodeList  ) {
					Util.Assert( targetEntityNode.Name == "hero" || targetEntityNode.Name == "cell" || targetEntityNode.Name == "wall" );
					
					targetNodesList[ 0 ].Add( targetEntityNode );
				}

				++targetStep;
			}
			{
				targetActList.Add( new TargetAct( heroActObj, 0, 0, targetNodesList, range ) );
			}
		}

		/// <summary>
		/// Works like New_OneList but keeps one sublist per step, so Activate can tell the first
		/// step's targets from later ones. A sublist is added before each lookup, so the list ends
		/// with one empty sublist for the missing step, which adds no targets.
		/// </summary>
		public static void New_StepList( HeroAction heroActObj, XmlNode actionNode, List<Base> targetActList )
		{
			List< List<XmlNode> > targetNodesList = new List< List<XmlNode> >();
			
			int range = 0;
			int targetStep = 0;
			for ( ;; ) {
				targetNodesList.Add( new List<XmlNode>() );
				XmlNode targetNode = GetTargetNode( actionNode, targetStep );
				if ( targetNode == null ) {
					Util.Assert( actionNode.SelectNodes( "./target" ).Count == targetStep );
					break;
				}
				
				int tmpRange = targetNode.Attributes[ "range" ] != null && targetNode.Attributes[ "range" ].Value.Length > 0 ? Convert.ToInt32( targetNode.Attributes[ "range" ].Value ) : 0;
				range |= tmpRange;
				
				XmlNodeList targetEntityNodeList = targetNode.SelectNodes( "./*" );
				foreach ( XmlNode targetEntityNode in targetEntityNodeList  ) {
					Util.Assert( targetEntityNode.Name == "hero" || targetEntityNode.Name == "cell" || targetEntityNode.Name == "wall" );
					
					targetNodesList[ targetStep ].Add( targetEntityNode );
				}

				++targetStep;
			}
			{
				targetActList.Add( new TargetAct( heroActObj, 0, 0, targetNodesList, range ) );
			}
		}
		
		public override HeroActPartType GetHeroActPartType()
		{
			return HeroActPartType.TargetAct;
		}

		/// <summary>
		/// Applies the HP part of a hit to hero targets immediately. Activate calls this while
		/// scheduling, before the hit time; the rest of the hit waits for Update.
		/// </summary>
		private void ApplyHitResultHp( XmlNode targetEntityNode )
		{
			if ( targetEntityNode.Name == "hero" ) {
				BtHero targetHeroObj = Pj1._battlePlayer.GetHero( targetEntityNode.Attributes[ "iid" ].Value );
				targetHeroObj.ApplyHitResultHp( targetEntityNode );
			}
		}
		
		/// <summary>
		/// Sets up the whole step. It picks the viewer action node and starts the attacker
		/// animation. Then, for each target entity, it computes an absolute hit time, applies HP,
		/// and records the hit and state times. The viewer node's display_type decides how the
		/// start times of multiple targets are spread. Finally it sets the end time and resets the
		/// Update window.
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			
			// HtSkillTrigger SkillStartFx用
			BtHero actionHeroObj = _parentAction._btHero;
			bool isSkillAction = _parentAction._skillCode != 0 ? true : false;
			bool isReflection = _parentAction._isReflection;
			
			// HtSkillTrigger SkillStartFx用
			HtTrigger.SkillStartFxBegin._actHeroIid = actionHeroObj._iid;
			// Shared static data. The target list is cleared here and refilled with hero iids by
			// whichever timing branch runs below.
			HtTrigger.SkillStartFxBegin._targetHeroIidList.Clear();
			HtTrigger.SkillStartFxBegin._actHeroCode = actionHeroObj._heroCode;
			HtTrigger.SkillStartFxBegin._actHeroSkillCode = _parentAction._skillCode;
			
			// SP消費。
			if ( _targetActIdx == 0 && isSkillAction ) {
				TargetActUtil.SpConsumption( actionHeroObj );
			}

			BtUtil.HeroBasicInfo actionHero = BtUtil.GetHeroBasicInfo_ForFindViewerActionNode( _parentAction, actionHeroObj, isSkillAction, _parentAction._skillCode );
			
			// The motion type stays NotPatroclus unless the attacker's person code matches and the
			// action is a skill; in that case it depends on the skill code and step.
			PatroclusUtil.PatroclusMotionType patroclusMotionType = PatroclusUtil.PatroclusMotionType.NotPatroclus;
			{ // パトロクロスのタイプ。
				uint personCode = Util.GetHeroPersonCode( actionHeroObj._heroCode.ToString() );
				if ( personCode == 34u && isSkillAction ) { // 34　パトロクロス
					patroclusMotionType = PatroclusUtil.GetPatroclusMotionType( _parentAction._skillCode, _targetStep );
				}
			}
			
			XmlNode viewerActionNode = HtHeroActionViewer.FindViewerActionNode(
				actionHero.personCode
				,actionHero.classType
				,actionHero.armType
				,isSkillAction
				,_parentAction._skillCode.ToString()
				,_targetStep
				,_parentAction._isCounterAttack
				,true
			);
			
			// Hero components of all targets. They are used only to find a relative position when
			// there is exactly exactly one hero target.
			List<BtHeroCmpt> targetHeroCmptList = new List<BtHeroCmpt>();
			for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
				for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {					
					XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
					if ( targetEntityNode.Name == "hero" ) {
						BtHero targetHeroObj = Pj1._battlePlayer.GetHero( targetEntityNode.Attributes[ "iid" ].Value );
						targetHeroCmptList.Add( targetHeroObj._heroCmpt );
					}
				}
			}

			float animDurPre = HtHeroActionViewer.OnActionPre( actionHeroObj._classType, actionHeroObj._heroCmpt, viewerActionNode, _parentAction._isCritical, isReflection );

			// With zero or with several hero targets, the relative position stays None.
			TargetActUtil.TargetRelativePos targetRelativePos = TargetActUtil.TargetRelativePos.None;
			if ( targetHeroCmptList.Count == 1 ) {
				targetRelativePos = TargetActUtil.GetTargetRelativePos( actionHeroObj._heroCmpt._btPos, targetHeroCmptList[ 0 ]._btPos );
			}
			float animActHeroDur = HtHeroActionViewer.OnActionActHero( animDurPre, actionHeroObj._classType, actionHeroObj._armType, TableData.GetStr( "db_hero", actionHeroObj._heroCode.ToString(), "character" ), actionHeroObj._heroCmpt, patroclusMotionType, viewerActionNode, _targetActIdx, targetRelativePos, _range, _parentAction._isCritical, _parentAction._isRampage, _parentAction._isCounterAttack, isSkillAction, isReflection);
			
			// Registers a field mark trigger for _range, timed by the attacker animation duration.
			// Supporter-class attackers get their own cell color.
			Pj1._btTriggerMgr.AddTrigger( new HtTrigger.FieldMark( animActHeroDur, _range, actionHeroObj._classType == BattleSetting.kClassType_Supporter ? BattleSetting.kSelectedTargetCellColor_Supporter : BattleSetting.kSelectedTargetCellColor, true ) );

			// Seeded from the frame of the viewer's first target_hero node. Each branch below
			// lowers it to the earliest target hit and raises endBaseTime to the latest.
			_firstHitTime = TargetActUtil.GetHitTime( animDurPre, viewerActionNode[ "target_hero" ] );
			float endBaseTime = _firstHitTime;
			string viewerActionType = viewerActionNode.Attributes[ "display_type" ] != null ? viewerActionNode.Attributes[ "display_type" ].Value : string.Empty;
			// Group hit. Targets in the first sublist use the first target_hero viewer node, and
			// all later sublists use the second. This fits New_StepList parts. All targets share
			// the same start time.
			if ( viewerActionType == BattleSetting.kAttackName_GroupHit_GroupHit ) { // Atk_GroupHit_GroupHit
				XmlNodeList viewerTargetHeroNodeList = viewerActionNode.SelectNodes( "./target_hero" );
				Util.Assert( viewerTargetHeroNodeList.Count == 2 );
				int targetIdx = 0;
				for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
					XmlNode viewerTargetHeroNode = ( i == 0 ) ? viewerTargetHeroNodeList[ 0 ] : viewerTargetHeroNodeList[ 1 ];
					for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {					
						XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
						if ( targetEntityNode.Name == "hero" ) {
							HtTrigger.SkillStartFxBegin._targetHeroIidList.Add( targetEntityNode.Attributes[ "iid" ].Value );
						}
						// Hit times feed the Update window, so each must be positive. targetIdx
						// counts across all sublists.
						float hitTime = TargetActUtil.OnActionTarget( this, animDurPre + _targetHitDelay, targetEntityNode, viewerTargetHeroNode, targetRelativePos, targetIdx );
						Util.Assert( hitTime > 0f );
						
						ApplyHitResultHp( targetEntityNode );
						{
							// Add throws if the same entity node appears twice.
							_targetApplyHitTimeDict.Add( targetEntityNode, hitTime );
							_firstHitTime = Math.Min( _firstHitTime, hitTime );
							endBaseTime = Math.Max( endBaseTime, hitTime );
						
							RegisterTargetStateApplyTime( targetEntityNode, hitTime );
						}
						++targetIdx;
					}
				}
			} else if ( viewerActionType == BattleSetting.kAttackName_Plus_Hit ) { // Atk_(Hit)+
				// 子攻撃。
				XmlNodeList viewerTargetHeroNodeList = viewerActionNode.SelectNodes( "./target_hero" );
				Util.Assert( viewerTargetHeroNodeList.Count == 2 );
				float startTime0 = Convert.ToSingle( viewerTargetHeroNodeList[ 0 ].SelectSingleNode( "./ani" ).Attributes[ "frame" ].Value, CultureInfo.InvariantCulture );
				float startTime1 = Convert.ToSingle( viewerTargetHeroNodeList[ 1 ].SelectSingleNode( "./ani" ).Attributes[ "frame" ].Value, CultureInfo.InvariantCulture );
				// Child attacks. The first two targets hit with no offset, and each later target
				// is delayed by one more child interval; frames are divided by 30 to get seconds.
				// Example: frames 10 and 16 give a childOffset of 0.2 s, so target 3 starts 0.4 s
				// later.
				float childOffset = Math.Max( startTime1 - startTime0, 0f ) / 30f;
				int targetIdx = 0;
				for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
					for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {
						XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
						// Target 0 uses the first viewer node, and every later target uses the
						// second.
						XmlNode viewerTargetHeroNode = ( targetIdx == 0 ) ? viewerTargetHeroNodeList[ 0 ] : viewerTargetHeroNodeList[ 1 ];
						float plusOffset = 0f;
						if ( targetIdx > 1 ) {
							plusOffset = ( targetIdx - 1 ) * childOffset;
						}
						if ( targetEntityNode.Name == "hero" ) {
							HtTrigger.SkillStartFxBegin._targetHeroIidList.Add( targetEntityNode.Attributes[ "iid" ].Value );
						}
						float hitTime = TargetActUtil.OnActionTarget( this, animDurPre + plusOffset + _targetHitDelay, targetEntityNode, viewerTargetHeroNode, targetRelativePos, targetIdx );
						Util.Assert( hitTime > 0f );
						
						ApplyHitResultHp( targetEntityNode );
						{
							_targetApplyHitTimeDict.Add( targetEntityNode, hitTime );
							_firstHitTime = Math.Min( _firstHitTime, hitTime );
							endBaseTime = Math.Max( endBaseTime, hitTime );

							RegisterTargetStateApplyTime( targetEntityNode, hitTime );
						}
						++targetIdx;
					}
				}
			} else if ( viewerActionType == BattleSetting.kAttackName_Hit_Plus ) { // (Atk_Hit)+
				// 2回攻撃。
				XmlNode viewerAction1Node = HtHeroActionViewer.FindViewerActionNode(
					actionHero.personCode
					,actionHero.classType, actionHero.armType
					,isSkillAction
					,_parentAction._skillCode.ToString()
					,1
					,_parentAction._isCounterAttack
					,true
				);
				
				// Repeated attack. Target n starts n times the interval later, and for n > 0 it
				// replays the attacker animation with the step-1 viewer node. Example: 12 interval
				// frames give 0.4 s, so target 2 starts 0.8 s after the first.
				float atkInterval = Convert.ToSingle( viewerActionNode.Attributes[ "atk_interval_frame" ].Value, CultureInfo.InvariantCulture ) / 30f;
				int targetIdx = 0;
				for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
					for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {
						XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
						XmlNode actViewerActionNode = targetIdx == 0 ? viewerActionNode : viewerAction1Node;
						XmlNode viewerTargetHeroNode = actViewerActionNode[ "target_hero" ];
						
						float plusOffset = atkInterval * targetIdx;
						if ( targetIdx > 0 ) {
							HtHeroActionViewer.OnActionActHero( animDurPre + plusOffset, actionHeroObj._classType, actionHeroObj._armType, TableData.GetStr( "db_hero", actionHeroObj._heroCode.ToString(), "character" ), actionHeroObj._heroCmpt, patroclusMotionType, actViewerActionNode, targetIdx, targetRelativePos, _range, _parentAction._isCritical, _parentAction._isRampage, _parentAction._isCounterAttack, isSkillAction, isReflection);
						}
						
						if ( targetEntityNode.Name == "hero" ) {
							HtTrigger.SkillStartFxBegin._targetHeroIidList.Add( targetEntityNode.Attributes[ "iid" ].Value );
						}
						float hitTime = TargetActUtil.OnActionTarget( this, animDurPre + plusOffset + _targetHitDelay, targetEntityNode, viewerTargetHeroNode, targetRelativePos, targetIdx );
						Util.Assert( hitTime > 0f );
						
						ApplyHitResultHp( targetEntityNode );
						{
							_targetApplyHitTimeDict.Add( targetEntityNode, hitTime );
							_firstHitTime = Math.Min( _firstHitTime, hitTime );
							endBaseTime = Math.Max( endBaseTime, hitTime );

							RegisterTargetStateApplyTime( targetEntityNode, hitTime );
						}
						++targetIdx;
					}
				}
			} else {
				// Default case. Every target uses the first target_hero node and the same start
				// time, differing only by targetIdx.
				XmlNode viewerTargetHeroNode = viewerActionNode[ "target_hero" ];
				int targetIdx = 0;
				for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
					for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {
						XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
						if ( targetEntityNode.Name == "hero" ) {
							HtTrigger.SkillStartFxBegin._targetHeroIidList.Add( targetEntityNode.Attributes[ "iid" ].Value );
						}
						float hitTime = TargetActUtil.OnActionTarget( this, animDurPre + _targetHitDelay, targetEntityNode, viewerTargetHeroNode, targetRelativePos, targetIdx );
						Util.Assert( hitTime > 0f );
						
						ApplyHitResultHp( targetEntityNode );
						{
							_targetApplyHitTimeDict.Add( targetEntityNode, hitTime );
							_firstHitTime = Math.Min( _firstHitTime, hitTime );
							endBaseTime = Math.Max( endBaseTime, hitTime );
							
							RegisterTargetStateApplyTime( targetEntityNode, hitTime );
						}
						++targetIdx;
					}
				}
			}

			// One second is added after the last hit. It drops to 0 if any hero target has the
			// NoneData_Reflection exception type.
			float targetCameraViewMoveDur = 1f;
			for ( int i  = 0; i < _targetNodesList.Count; i++ ) {
				for ( int j = 0; j < _targetNodesList[ i ].Count; j++ ) {
					XmlNode targetEntityNode = _targetNodesList[ i ][ j ];
					if ( targetEntityNode.Name == "hero" ) {
						if ( BtUtil.GetTargetHeroActionExceptionType( targetEntityNode ) == BtUtil.TargetHeroActionExceptionType.NoneData_Reflection ) {
							targetCameraViewMoveDur = 0f;
						}
					}
				}
			}
			
			// 終了時間。
			_endTime = endBaseTime + targetCameraViewMoveDur;
			// A second field mark trigger for the same range, timed at the end time.
			Pj1._btTriggerMgr.AddTrigger( new HtTrigger.FieldMark( _endTime, _range, true ) );

			// Opens the Update window at the current time, so Update fires only hits scheduled
			// from this moment on.
			float startTime = Time.time;
			_prevTime = startTime;
			_isEnd = false;
		}

		/// <summary>
		/// Records when a hero's state attribute is applied. It is applied at the hit time, or
		/// recorded as -1 when the entry also carries damage, damage_ex or evade, which defers the
		/// state to Deactivate. Entities without a state are not recorded, and a second record for
		/// the same node fails the assert.
		/// </summary>
		private void RegisterTargetStateApplyTime( XmlNode targetEntityNode, float hitTime )
		{
			if ( targetEntityNode.Name == "hero" ) {
				if ( targetEntityNode.Attributes[ "state" ] != null ) {
					Util.Assert( _targetStateApplyTimeDict.ContainsKey( targetEntityNode ) == false );
					
					float startTime = hitTime;
					if ( targetEntityNode.Attributes[ "damage" ] != null || targetEntityNode.Attributes[ "damage_ex" ] != null || targetEntityNode.Attributes[ "evade" ] != null ) {
						startTime = -1f;
					}
					
					_targetStateApplyTimeDict.Add( targetEntityNode, startTime );
				}
			}
		}

		/// <summary>
		/// Applies the non-HP part of a hit when Update reaches its time. Heroes get
		/// ApplyHitResultEtc with the end time. Walls get their damage as a negative HP change
		/// together with the reported hp, so damage 30 becomes -30. Cell targets change nothing
		/// here.
		/// </summary>
		private void ApplyHit_Target( XmlNode targetEntityNode )
		{
			if ( targetEntityNode.Name == "hero" ) {
				BtHero targetHeroObj = Pj1._battlePlayer.GetHero( targetEntityNode.Attributes[ "iid" ].Value );
				targetHeroObj.ApplyHitResultEtc( _parentAction._btHero, targetEntityNode, _endTime );
			}
			
			if ( targetEntityNode.Name == "wall" ) {
				int currHp = Util.ToInt32( targetEntityNode.Attributes[ "hp" ].Value );
				int damageValue = Util.ToInt32( targetEntityNode.Attributes[ "damage" ].Value );
				damageValue *= -1;
				BtWall targetWallObj = Pj1._battlePlayer.GetWall( targetEntityNode.Attributes[ "iid" ].Value );
				targetWallObj.ApplyHpChange( damageValue, currHp );
			}
		}

		/// <summary>
		/// Syncs the action hero's SP to the value sent with the action, where -1 means no value
		/// was sent. SetSp runs only when the value differs.
		/// </summary>
		private void ApplyHit_ActionHero()
		{
			if ( _parentAction._btHero != null && _parentAction._sp != -1 ) {
				if ( _parentAction._btHero._sp != _parentAction._sp ) { // 指定SPが今と違っている場合はSPを変更しちゃえ！
					_parentAction._btHero.SetSp( _parentAction._sp, false );
				}
			}
		}
		
		/// <summary>
		/// Applies every deferred (-1) state, then clears the mark of each cell whose bit is set in
		/// _range. Bits run along x first: bit 0 is (0,0), bit 6 is (6,0) and bit 7 is (0,1). So a
		/// mask of 130 clears (1,0) and (0,1).
		/// </summary>
		public override void Deactivate()
		{
			base.Deactivate();
			
			UpdateTargetStateApply( true );
			
			int rangeBit = 1; 
			for ( int y = 0; y < 3; y++ ) {
				for ( int x = 0; x < 7; x++ ) { 
					if ( ( _range & rangeBit ) > 0 ) {
						Pj1._battlePlayer._fieldMark.OffMark( new BtPos( x, y ) );
					}
					rangeBit <<= 1;
				}
			}
		}

		/// <summary>
		/// Fires everything scheduled in the window from _prevTime up to, but not including, the
		/// current time, then advances the window. The part finishes once no hit time or first-hit
		/// time lies at or after now and _endTime has been reached.
		/// </summary>
		public override void Update()
		{
			// Time must not run backwards, or the window would skip or repeat events.
			Util.Assert( _prevTime <= Time.time );

			bool isAllHitEnd = true;
			foreach( var kvp in _targetApplyHitTimeDict ) {
				if ( _prevTime <= kvp.Value && kvp.Value < Time.time ) {
					ApplyHit_Target( kvp.Key );
				} else if ( Time.time <= kvp.Value ) {
					isAllHitEnd = false;
				}
			}
			// The action hero's SP is synced once, at the earliest hit.
			if ( _prevTime <= _firstHitTime && _firstHitTime < Time.time ) {
				ApplyHit_ActionHero(); // 当たる最初の1回で使っちゃえなのだ。
			} else if ( Time.time <= _firstHitTime ) {
				isAllHitEnd = false;
			}
			
			UpdateTargetStateApply( false );

			if ( isAllHitEnd && _endTime <= Time.time ) {
				_isEnd = true;
			}

			_prevTime = Time.time;
		}
		
		/// <summary>
		/// Applies hero states. With deactivateApply set, it applies only the deferred -1 entries;
		/// otherwise it applies entries whose time falls in the current Update window. States are
		/// skipped for heroes that are no longer alive. The changed_turn_order_iid_list attribute
		/// is passed through when present, and null otherwise.
		/// </summary>
		private void UpdateTargetStateApply( bool deactivateApply )
		{
			Dictionary<XmlNode, float>.Enumerator e = _targetStateApplyTimeDict.GetEnumerator();
			while ( e.MoveNext() ) {
				float startTime = e.Current.Value;
				if ( ( deactivateApply && startTime == -1f ) || ( !deactivateApply && startTime != -1f && _prevTime <= startTime && startTime < Time.time ) ) {
					XmlNode targetEntityNode = e.Current.Key;
					Util.Assert( targetEntityNode.Name == "hero" );

					BtHero targetHeroObj = Pj1._battlePlayer.GetHero( targetEntityNode.Attributes[ "iid" ].Value );
					if ( targetEntityNode.Attributes[ "state" ] != null && targetHeroObj.IsAlive() ) {
						string turnResetBaseHeroIidListStr = targetEntityNode.Attributes[ "changed_turn_order_iid_list" ] != null ? targetEntityNode.Attributes[ "changed_turn_order_iid_list" ].Value : null;
						targetHeroObj.ApplyState( targetEntityNode.Attributes[ "state" ].Value, targetHeroObj.GetStateSkillsInfoStr( targetEntityNode ), turnResetBaseHeroIidListStr, false );
					}
				}
			}
		}

		/// <summary>
		/// Must be called while the part is active. It reports the flag that Update sets.
		/// </summary>
		public override bool IsEnd()
		{
			bool isActive = true;
			Util.Assert( IsActive() == isActive );
			
			return _isEnd;
		}
	}
}
