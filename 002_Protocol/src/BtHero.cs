/*
 * Holds one battle hero's client-side state (hp, sp or mp, side, status string, applied state
 * skills) and keeps its scene component, gauge UI and effects in step with it. Init builds a hero
 * from an XML hero node, and InitForDispatchBattle builds one from explicit values. Both create
 * the scene component before the boosting effect, UI, mover and side, because SetSide and SetSp
 * use those objects. ApplyAsState and the two ApplyHitResult methods read update nodes and route
 * them into ApplyState, ApplyHp and SetSp. ApplyState diffs state skill lists and mirrors each
 * change onto the attacking hero; Uninit releases what the init methods created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class BtHero {
	/// <summary>
	/// Only hp and hp_max are read without a null check, so a node lacking them throws. The order
	/// matters: the class type must be known before the sp/mp branch, and the UI must exist before
	/// SetSide and SetSp draw into it.
	/// </summary>
	public void
	Init( XmlNode heroNode, Side side ) {
		if( heroNode.Attributes[ "iid" ] != null ) {
			_iid			= heroNode.Attributes[ "iid" ].Value;
		}
		if( heroNode.Attributes[ "code" ] != null ) {
			uint	heroCode = System.Convert.ToUInt32( heroNode.Attributes[ "code" ].Value );
			// Re-initialising an object that already has a hero code asserts that the node carries
			// the same code.
			if( _heroCode != 0 )	Util.Assert( heroCode == _heroCode , "" );
			_heroCode = heroCode;
		}

		if( heroNode.Attributes[ "level" ] != null ) {
			_level			= Util.ToInt32( heroNode.Attributes[ "level" ].Value );
		}
		_hp				= Util.ToInt32( heroNode.Attributes[ "hp" ].Value );
		_maxHp			= Util.ToInt32( heroNode.Attributes[ "hp_max" ].Value );

		_name			= TableData.GetStr( "db_hero" , _heroCode.ToString() , "name" );

		// hero class
		_classType		= BattleSetting.kClassType_Specialist;
		// A missing class row keeps the Specialist default, leaves _armType untouched and logs an
		// error instead of throwing.
		if( TableData.IsExist( "db_hero" , _heroCode.ToString() , "class" ) ) {
			_classType	= TableData.GetInt( "db_hero" , _heroCode.ToString() , "class" );
			_armType = TableData.GetInt( "db_hero" , _heroCode.ToString() , "arm_type" );
		} else {
			Debug.LogError(string.Format("BtHero Failed. HeroCode({0}) is not exist in db_hero.", _heroCode));
		}

        // The iid string is parsed as an unsigned number here, so a non-numeric iid throws at this
        // point.
        _heroCmpt = BtHeroCmpt.Create(Util.GetHeroPersonCode(_heroCode.ToString()), System.Convert.ToUInt32(_iid));


        // y is read only when x is present, so the two are expected to arrive together.
        if (heroNode.Attributes[ "x" ] != null) {
			int	x			= Util.ToInt32( heroNode.Attributes[ "x" ].Value );
			int	y			= Util.ToInt32( heroNode.Attributes[ "y" ].Value );
			_heroCmpt.SetPos( new BtPos( x , y ) );
		}
		// Parented under DirDependent so the effect flips with the hero's facing; it stays hidden
		// until SetSp sees a full sp gauge.
		_boostingFx = Util.SetParent(this._heroCmpt.transform.Find("DirDependent").gameObject, Util.CreateGameObject(ResourcesBundle.Load("BattleFx/FXOBJ_Boosting")), true, true, true);
		this._boostingFx.SetActive(false);

		InitBtHeroUi( side );
		_heroMover			= new HeroMover( this );

		SetSide( side );

		// This runs after SetSide, so _originSide is already set when ApplyState checks a betray
		// flip against it.
		if( heroNode.Attributes[ "state" ] != null ) {
			ApplyState(
				heroNode.Attributes[ "state" ].Value ,
				GetStateSkillsInfoStr( heroNode ) );
		}

		// Warrior and Specialist prefer sp with the u_skill, falling back to mp with the m_skill.
		// Other classes read only mp, and they set _maxSp and _skillCost before SetSp because the
		// mp gauge divides by _maxSp and colours itself by comparing _sp to _skillCost.
		if( _classType == BattleSetting.kClassType_Warrior ||
			_classType == BattleSetting.kClassType_Specialist ) {
			if( heroNode.Attributes[ "sp" ] != null ) {
				SetSp( Util.ToInt32( heroNode.Attributes[ "sp" ].Value ) , true );
				if( heroNode.Attributes[ "sp_max" ] != null ) {
					_maxSp		= Util.ToInt32( heroNode.Attributes[ "sp_max" ].Value );
				}

				_skillCode		= TableData.GetStr( "db_hero" , _heroCode.ToString() , "u_skill" );
			} else if( heroNode.Attributes[ "mp" ] != null ) {
				SetSp( Util.ToInt32( heroNode.Attributes[ "mp" ].Value ) , true );
				if( heroNode.Attributes[ "mp_max" ] != null ) {
					_maxSp		= Util.ToInt32( heroNode.Attributes[ "mp_max" ].Value );
				}

				_skillCode		= TableData.GetStr( "db_hero" , _heroCode.ToString() , "m_skill" );
			}
		} else {
			if( heroNode.Attributes[ "mp" ] != null ) {
				if( heroNode.Attributes[ "mp_max" ] != null ) {
					_maxSp		= Util.ToInt32( heroNode.Attributes[ "mp_max" ].Value );
				}

				_skillCode		= TableData.GetStr( "db_hero" , _heroCode.ToString() , "m_skill" );
				if( _skillCode != null &&
					_skillCode.Length > 0 &&
					_skillCode != "0" ) {
					_skillCost		= TableData.GetInt( "db_skill" , _skillCode.ToString() , "cost" );
				}
				SetSp( Util.ToInt32( heroNode.Attributes[ "mp" ].Value ) , true );
			}
		}
		// Covers the Warrior/Specialist paths; a null, empty or "0" skill code means no skill, and
		// _skillCost keeps its previous value, initially 0.
		if( _skillCode != null &&
			_skillCode.Length > 0 &&
			_skillCode != "0" ) {
			_skillCost			= TableData.GetInt( "db_skill" , _skillCode.ToString() , "cost" );
		}

		Ani.Play(_heroCmpt._heroModelGo.GetComponent<SkeletonAnimation>(), HeroAction.kIdleAniName);
    }
	/// <summary>
	/// For a monster, paramHeroCode is matched against the db_hero person_code column, and the
	/// first matching key becomes the hero code. The hero starts at full hp with sp 0. No skill
	/// code or arm type is read here.
	/// </summary>
	public void
	InitForDispatchBattle( string heroIid, uint paramHeroCode, bool isMonster, int heroLevel, int hpMax, BtPos btPos, Side side ) {
		if( isMonster ) {
			List<string> list	= TableData.GetKeyList( "db_hero" , "person_code" , paramHeroCode.ToString() );
			Util.Assert( list.Count > 0 , "" );
			_heroCode		= System.Convert.ToUInt32( list[ 0 ] );
		} else {
			_heroCode		= paramHeroCode;
		}
		_iid				= heroIid;
		_level				= heroLevel;
		_hp					= hpMax;
		_maxHp				= hpMax;
		_name				= TableData.GetStr( "db_hero" , _heroCode.ToString() , "name" );

		// hero class
		_classType			= BattleSetting.kClassType_Specialist;
		if( TableData.IsExist ( "db_hero" , _heroCode.ToString() , "class" ) ) {
			_classType		= TableData.GetInt( "db_hero" , _heroCode.ToString() , "class" );
		} else {
			Util.Print( "Hero id " + _heroCode + " is not exist." );
		}

        _heroCmpt = BtHeroCmpt.Create(Util.GetHeroPersonCode(_heroCode.ToString()), System.Convert.ToUInt32(_iid));
		_heroCmpt.SetPos( btPos );
		_boostingFx = Util.SetParent(this._heroCmpt.transform.Find("DirDependent").gameObject, Util.CreateGameObject(ResourcesBundle.Load("BattleFx/FXOBJ_Boosting")), true, true, true);
		this._boostingFx.SetActive(false);

		InitBtHeroUi( side );
		_heroMover			= new HeroMover( this );

		SetSide( side );

		// _sp starts at -1, so this call never hits SetSp's same-value early return and always
		// draws the gauge.
		SetSp( 0 , true );

		Ani.Play(_heroCmpt._heroModelGo.GetComponent<SkeletonAnimation>(), HeroAction.kIdleAniName);
    }

	/// <summary>
	/// Tears down in roughly the reverse order of init; after this the object holds no scene or UI
	/// references and must not be updated.
	/// </summary>
	public void
	Uninit() {
		UninitBtHeroUi();
		UnityEngine.Object.Destroy(this._boostingFx );
		_boostingFx			= null;
        BtHeroCmpt.Release(_heroCmpt);
		_heroCmpt			= null;

		_heroMover			= null;
	}

	/// <summary>
	/// The hp gauge starts at _hp / _maxHp, for example 30 / 120 gives 0.25.
	/// </summary>
	private void
	InitBtHeroUi( Side heroSide ) {
		_btHeroUi			= new BtHeroUi();

		_btHeroUi.Init(
			this ,
			heroSide ,
			Pj1._battlePlayer._newBattleUi._pageGo ,
			_classType );

		_btHeroUi.SetLevelTextOnGaugeUi( _level , _heroCode );

		_btHeroUi.SetGauge(
			BtHeroUi.GaugeType.Hp ,
			( float )_hp / _maxHp ,
			0f ,
			0f ,
			0f );
	}

	private void
	UninitBtHeroUi() {
		_btHeroUi.Uninit();
		_btHeroUi			= null;
	}

	public SkeletonAnimation
	GetHeroSkelAni() {
		return _heroCmpt._heroModelGo.GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Right faces -1 and Left faces +1; Invalid trips the assertion. The first valid side is kept
	/// in _originSide for good and is what the betray checks compare against.
	/// </summary>
	public void
	SetSide( Side side ) {
		if( side == Side.Right ) {
			SetResDirection( -1f );
		} else if( side == Side.Left ) {
			SetResDirection( +1f );
		} else {
			Util.Assert( false , "" );
		}

		_side				= side;

		if( _originSide == Side.Invalid ) {
			_originSide		= side;
		}
	}

	public Side
	GetSide() {
		Util.Assert( _side != Side.Invalid , "" );
		return _side;
	}

	/// <summary>
	/// Only exactly +1 or -1 is accepted, and it is passed to the component as an int.
	/// </summary>
	public void
	SetResDirection( float resDir ) {
		Util.Assert( resDir == 1f ||
			resDir == -1f , "" );

		_resDirection		= resDir;
		_heroCmpt.SetDir( _resDirection == 1f ? 1 : -1 );
	}

	/// <summary>
	/// The death check hides the hero once hp is 0 and its animation has stopped; the
	/// activeInHierarchy test makes the hide happen only once.
	/// </summary>
	public void
	Update() {
		_heroMover.Update();
		if( _btHeroUi != null ) {
			_btHeroUi.Update();
		}
		// When the death reaction complete, hide hero.
		if (_hp == 0 && _heroCmpt.gameObject.activeInHierarchy && !Ani.IsPlaying(_heroCmpt._heroModelGo.GetComponent<SkeletonAnimation>()))
		{
			_heroCmpt.gameObject.SetActive(false);
			_btHeroUi.SetGaugeVisible( false );
		}
	}

	/// <summary>
	/// The full value of the Warrior/Specialist sp gauge; mp classes use _maxSp instead.
	/// </summary>
	public const int
	kSpGuageFullValue			= 100;

	/// <summary>
	/// Sp classes show _sp / 100 capped at 1, so 150 shows 1.0, and at 100 or more the full sprite
	/// and the boosting effect appear. The effect is held back while there is no battle state or
	/// the state is Prepare. Mp classes show _sp / _maxSp and switch the foreground sprite to
	/// battle_mana once _sp reaches _skillCost; for example, mp 30 with cost 40 shows
	/// battle_gage_dis. The non-immediate path passes a time half a second ahead and a 0.5 duration
	/// instead of zeros.
	/// </summary>
	public void
	SetSp( int newSp , bool setGaugeImmediately = false ) {
		// -1 is the unset marker for _sp, so it may not be set explicitly.
		Util.Assert( newSp != -1 ,"" );
		// Equal values skip all gauge and effect work, including the immediate redraw.
		if( newSp == _sp ) {
			return;
		}

		_sp					=newSp;

		if (_classType == BattleSetting.kClassType_Warrior ||
			_classType == BattleSetting.kClassType_Specialist)
		{// sp
			if (setGaugeImmediately)
			{
				_btHeroUi.SetGauge(
					BtHeroUi.GaugeType.Sp,
					Mathf.Min(_sp / ( float )kSpGuageFullValue, 1f),
					0f,
					0f, 
					0f);
			}
			else
			{
				_btHeroUi.SetGauge(
					BtHeroUi.GaugeType.Sp,
					Mathf.Min(_sp / ( float )kSpGuageFullValue, 1f),
					0f,
					Time.time + 0.5f, 
					0.5f);
			}

			if (_sp >= kSpGuageFullValue)
			{// full
				Transform gaugeTr = _btHeroUi._gaugeTr.Find("Sprite_Sp_Full");
				gaugeTr.gameObject.SetActive(true);
				if( Pj1._battlePlayer._curState != null &&
					Pj1._battlePlayer._curState.GetStateType() != BtBaseState.Type.Prepare )
				{
					this._boostingFx.SetActive(true);
				}
			}
			else
			{// no full
				Transform gaugeTr = _btHeroUi._gaugeTr.Find("Sprite_Sp_Full");
				gaugeTr.gameObject.SetActive(false);
				this._boostingFx.SetActive(false);
			}
		} else {// mp
			if (setGaugeImmediately)
			{
				_btHeroUi.SetGauge(
					BtHeroUi.GaugeType.Sp,
					Mathf.Min(_sp / ( float )_maxSp, 1f),
					0f,
					0f, 
					0f);
			}
			else
			{
				_btHeroUi.SetGauge(
					BtHeroUi.GaugeType.Sp,
					Mathf.Min(_sp / ( float )_maxSp, 1f),
					0f,
					Time.time + 0.5f, 
					0.5f);
			}
			Transform gaugeTr = _btHeroUi._gaugeTr.Find("Sprite_Sp_Full");
			gaugeTr.gameObject.SetActive(false);

			UISprite	mgauge = _btHeroUi._gaugeTr.Find( "Slider_Sp/Foreground" ).GetComponent< UISprite >();
			string	gaugeSpriteName
				= _sp >= _skillCost ? "battle_mana" : "battle_gage_dis";
			if( mgauge.spriteName != gaugeSpriteName ) {
				mgauge.spriteName		= gaugeSpriteName;
			}
		}
	}
	public BtPos
	GetPos() {
		return _heroCmpt._btPos;
	}
	public void
	SetPos( BtPos newPos ) {
		_heroCmpt.SetPos( newPos );
	}
	public void
	SetTransformPos( Vector3 newPos ) {
		_heroCmpt.transform.position = newPos;
	}
	public string
	GetStateStrSet() {
		return _heroCmpt._stateStrSet;
	}
	/// <summary>
	/// Returns the state_skill attribute, or an empty string when it is absent. In that case the
	/// node must not carry any state_skill child elements.
	/// </summary>
	public string
	GetStateSkillsInfoStr( XmlNode heroNode ) {
		string	supportSkillsInfoStr = string.Empty;
		if( heroNode.Attributes[ "state_skill" ] != null ) {
			supportSkillsInfoStr	= heroNode.Attributes[ "state_skill" ].Value;
		} else {
			int				heroIid			= System.Convert.ToInt32( _iid );
			XmlNodeList		nodeList		= heroNode.SelectNodes( "state_skill" );
			Util.Assert( nodeList.Count == 0 , "" );
		}
		return supportSkillsInfoStr;
	}
	/// <summary>
	/// Betray is detected by a substring test on the state strings. Gaining it flips the side away
	/// from _originSide, and losing it flips the side back, unless the loss comes from a death
	/// reset. Skills targeting this hero that are missing from the new list are then removed, and
	/// new ones are added. Each change is mirrored on the attacker when the attacker is another,
	/// non-zero hero. Entries where this hero is the attacker are skipped, because the target's own
	/// ApplyState removes them.
	/// </summary>
	public void
    ApplyState(string newStateStrSet, string stateSkillsInfoStr, string changedTurnOrderIidListStr = null, bool isDeathStateReset = false) {
		string	currentState			= _heroCmpt._stateStrSet;
		// Switch alliance side when betray has been added or removed.
		if( !currentState.Contains( State.betray.ToString() ) &&
			 newStateStrSet.Contains( State.betray.ToString() ) ) {
			SetSide( _side == Side.Left ?
				Side.Right :
				Side.Left );
			Util.Assert( _side != _originSide , "" );
		} else if( currentState.Contains( State.betray.ToString() ) &&
			!newStateStrSet.Contains( State.betray.ToString() ) &&
			!isDeathStateReset )  {
			SetSide( _side == Side.Left ?
				Side.Right :
				Side.Left );
			Util.Assert( _side == _originSide , "" );
		}
		_heroCmpt.ApplyState( newStateStrSet );

		List< StateSkillId >	currNewStateSkillIdList	= BtUtil.composeStateSkillIdList( System.Convert.ToInt32( _iid ) , stateSkillsInfoStr );

		List< StateSkillId >	removeStateSkillIdList	= new List< StateSkillId >();
		foreach( StateSkillId appliedStateSkillId in _appliedStateSkillIdList ) {
			if( appliedStateSkillId._targetIid.ToString() != _iid ) {
				continue;
			}
			if( !currNewStateSkillIdList.Contains( appliedStateSkillId ) ) {
				removeStateSkillIdList.Add( appliedStateSkillId );
			}
		}

		foreach( StateSkillId removeStateSkillId in removeStateSkillIdList ) {
			if( removeStateSkillId._attackerIid != removeStateSkillId._targetIid &&
				removeStateSkillId._attackerIid != 0 ) {
				BtHero	attackerHero	= Pj1._battlePlayer.GetHero( removeStateSkillId._attackerIid.ToString() );
				attackerHero.RemoveStateSkill( removeStateSkillId );
			}
			RemoveStateSkill( removeStateSkillId );
		}

		// Add currNewStateSkill is in this object if currNewStateSkillIdList has stateskill what _appliedStateSkillIdList does not have.
		foreach( StateSkillId currNewStateSkillId in currNewStateSkillIdList ) {
			if( !_appliedStateSkillIdList.Contains( currNewStateSkillId ) ) {
				if( currNewStateSkillId._attackerIid != currNewStateSkillId._targetIid &&
					currNewStateSkillId._attackerIid != 0 ) {
					BtHero	attackerHero	= Pj1._battlePlayer.GetHero( currNewStateSkillId._attackerIid.ToString() );
					attackerHero.AddStateSkill( currNewStateSkillId );
				}
				AddStateSkill( currNewStateSkillId );
			}
		}

		// Only passed by ApplyAsState; it updates the turn-order UI with this hero's iid and the
		// new order.
		if( changedTurnOrderIidListStr != null ) {
			List< uint > turnOrderIIdList = BattleUi.ComposeTurnOrderIIdList( changedTurnOrderIidListStr );
			Pj1._battlePlayer._newBattleUi._turnOrderUiMgr.ApplySlow( System.Convert.ToUInt32( _iid ), turnOrderIIdList );
		}
	}

	/// <summary>
	/// Starts or ends extra_buff_fx only when the UI's answer differs from the last one stored in
	/// _extra_buff_fx_applied, so repeated calls do not restart the effect.
	/// </summary>
	void
	UpdateExtraStateBuffFx() {
		bool isActive = _btHeroUi.IsShowExtraBuffFx(_appliedStateSkillIdList);
		if (isActive != _extra_buff_fx_applied) {
			if (isActive) {
				_heroCmpt._stateFxMgr.StartState("extra_buff_fx");
			}
			else {
				_heroCmpt._stateFxMgr.EndState("extra_buff_fx");
			}
			_extra_buff_fx_applied = isActive;
		}
	}

	public void
	AddStateSkill( StateSkillId newStateSkillId ) {
		// Update battleUi
		_appliedStateSkillIdList.Add( newStateSkillId );
		_btHeroUi.AddStateSkillIcon( newStateSkillId );

		UpdateExtraStateBuffFx();
	}
	
	/// <summary>
	/// The skill must already be in the list; removing it twice trips the assertion.
	/// </summary>
	public void												// heavy function
	RemoveStateSkill( StateSkillId rmStateSkillId ) {
		// Update battleUi
		bool	removed					= _appliedStateSkillIdList.Remove( rmStateSkillId );
		Util.Assert( removed , "" );
		_btHeroUi.RemoveStateSkillIcon( rmStateSkillId );

		UpdateExtraStateBuffFx();
	}

	/// <summary>
	/// -1 means keep the current hp. Reaching 0 clears every state with isDeathStateReset set, so a
	/// hero that dies while betrayed stays on its current side.
	/// </summary>
	public void
	ApplyHp( int paramNewHp ) {
		int newHp			= paramNewHp;
		if( newHp == -1 ) {
			newHp			= _hp;
		}
		Util.Assert( newHp != -1 , "" );
		_hp					= newHp;

		if( _hp == 0 ) {
			ApplyState( string.Empty , null , null , true );
		}
	}

	/// <summary>
	/// When betray is being removed and the node carries both hp and damage, it schedules a
	/// Hit_Skill animation followed by idle, or Death if hp is "0", plus a critical hit effect. The
	/// new state is applied before hp, so a death-triggered state clear runs last. The sp attribute
	/// wins over mp when both are present.
	/// </summary>
	public void
	ApplyAsState( XmlNode heroNode ) {
		string		newState		= heroNode.Attributes[ "state" ].Value;
		string		currState		= _heroCmpt._stateStrSet;
		if( currState.Contains( State.betray.ToString() ) && !newState.Contains( State.betray.ToString() ) ) {
			if( heroNode.Attributes[ "hp" ] != null &&
				heroNode.Attributes[ "damage" ] != null ) {
				float	time		= Time.time;

				string action		= (heroNode.Attributes[ "hp" ].Value != "0" ? HeroAction.kIdleAniName : "Death");

				Pj1._btTriggerMgr.AddTrigger(
					new HtTrigger.PlayAni(
						time ,
						_heroCmpt._heroModelGo.GetComponent<SkeletonAnimation>(), 
						"Hit_Skill" ,
						action ) );

				string	fxName			= "FX_Skill_Black_Magic_Hit_Critical";

				// The hero's current facing is taken from the sign of DirDependent's x scale,
				// which SetDir controls.
				int		dirRate			= _heroCmpt.transform.Find( "DirDependent" ).transform.localScale.x > 0f ? 1 : -1;

				Pj1._btTriggerMgr.AddTrigger(
					new HtTrigger.PlayBattleFx(
						time ,
						fxName ,
						_heroCmpt.transform ,
						dirRate ) );
			}
		}
		ApplyState( heroNode.Attributes[ "state" ].Value ,
			GetStateSkillsInfoStr( heroNode ) , 
			heroNode.Attributes[ "changed_turn_order_iid_list" ] != null ?
			heroNode.Attributes[ "changed_turn_order_iid_list" ].Value : null);

		if( heroNode.Attributes[ "hp" ] != null ) {
			int		oldHeroHp		= _hp;
			int		newHp			= Util.ToInt32( heroNode.Attributes[ "hp" ].Value );
			ApplyHp( newHp );

			// The hp popup is shown only when the value actually changed.
			if( newHp != oldHeroHp ) {
				_heroCmpt.ShowHpChange(
					Time.time,
					HpVarType.Invalid,
					0,
					0,
					false,
					_hp , _maxHp );
			}
		}

		// Set sp or mp
		if( heroNode.Attributes[ "sp" ] != null ||
			heroNode.Attributes[ "mp" ] != null ) {
			int						newSp							= System.Convert.ToInt32( 
				( heroNode.Attributes[ "sp" ] != null ) ?
				heroNode.Attributes[ "sp" ].Value :
				heroNode.Attributes[ "mp" ].Value );
			SetSp( newSp );
		}

		// Kick state skill after state has changed.
		if( heroNode.Attributes[ "applied_state_skill" ] != null ) {
			List< StateSkillId >	hitStateSkillIdList	= BtUtil.composeStateSkillIdList( System.Convert.ToInt32( _iid ) , heroNode.Attributes[ "applied_state_skill" ].Value );
			for( int i = 0; i < hitStateSkillIdList.Count; ++i ) {
				_btHeroUi.WriggleStateSkillIcon( hitStateSkillIdList[ i ] );
			}
		}
	}

	/// <summary>
	/// The node must be this hero's own hero element; only hp is applied here.
	/// </summary>
	public void
	ApplyHitResultHp( XmlNode targetEntityNode ) {
		Util.Assert( targetEntityNode.Name == "hero" , "" );
		Util.Assert( targetEntityNode.Attributes[ "iid" ].Value == _iid , "" );
		if( targetEntityNode.Attributes[ "hp" ] != null ) {
			int		newHp					= Util.ToInt32( targetEntityNode.Attributes[ "hp" ].Value );
			ApplyHp( newHp );											// heavy function
		}
	}
	/// <summary>
	/// The same sp/mp rule as Init applies: Warrior/Specialist read sp first and then mp, while
	/// other classes read only mp.
	/// </summary>
	public void
	ApplyHitResultEtc( BtHero actHero , XmlNode targetHeroNode , float targetActEndTime ) {
		if( this._classType == BattleSetting.kClassType_Warrior ||
			this._classType == BattleSetting.kClassType_Specialist ) {
			if( targetHeroNode.Attributes[ "sp" ] != null ) {
				int newSp				= Util.ToInt32( targetHeroNode.Attributes[ "sp" ].Value );
				SetSp( newSp );
			} else if( targetHeroNode.Attributes[ "mp" ] != null ) {
				int newMp				= Util.ToInt32( targetHeroNode.Attributes[ "mp" ].Value );
				SetSp( newMp );
			}
		} else {
			if( targetHeroNode.Attributes[ "mp" ] != null ) {
				int newMp				= Util.ToInt32( targetHeroNode.Attributes[ "mp" ].Value );
				SetSp( newMp );
			}
		}

		if( targetHeroNode.Attributes[ "x" ] != null ) {
			BtPos	pos;
			pos._x				= System.Convert.ToInt32( targetHeroNode.Attributes[ "x" ].Value );
			pos._y				= System.Convert.ToInt32( targetHeroNode.Attributes[ "y" ].Value );

			// The move is shortened so it finishes by targetActEndTime. For example, if that end
			// time is 0.2 s away and kHitMoveDur is longer, the move takes 0.2 s. An end time
			// already passed trips the assertion.
			float	moveDur		= Mathf.Min( BattleSetting.kHitMoveDur , targetActEndTime - Time.time );
			Util.Assert( moveDur > 0f , "" );

			// Hero may be moved when it had been beyond edge the battlefield
			_heroMover.Activate( pos , moveDur );											// heavy function
		}

		// Decrease hp
		if( targetHeroNode.Attributes[ "hp" ] != null ) {
			int			newHp			= Util.ToInt32( targetHeroNode.Attributes[ "hp" ].Value );

			ApplyHp( newHp );											// heavy function
		}
	}

	/// <summary>
	/// Unset hp (-1) also counts as not alive.
	/// </summary>
	public bool
	IsAlive() {
		return _hp > 0 ? true : false;
	}
	public bool
	IsDeath() {
		return !IsAlive();
	}

	/// <summary>
	/// Invalid marks a side that has not been set yet; GetSide asserts against it.
	/// </summary>
	public enum Side {
		Invalid			= 0 ,
		Left			,
		Right			,
	}

	/// <summary>
	/// Set only once, by the first SetSide, and never changed by betray flips.
	/// </summary>
	Side					_originSide				= Side.Invalid;

	Side					_side					= Side.Invalid;
	public string			_iid;

	public int				_level					= -1;
	public string			_name					= string.Empty;
	public int				_maxHp					= -1;
	public int				_hp						= -1;
	/// <summary>
	/// Starts at -1 so the first SetSp always applies.
	/// </summary>
	public int				_sp						= -1;
	public int				_maxSp					= kSpGuageFullValue;

	public BtHeroCmpt		_heroCmpt;
	public GameObject		_boostingFx;

	public float			_resDirection			= 1f;

	/// <summary>
	/// Holds both the skills applied to this hero and the skills this hero applied to others, which
	/// reach this list through the attacker path in ApplyState.
	/// </summary>
	public List< StateSkillId >	_appliedStateSkillIdList = new List< StateSkillId >();

	public BtHeroUi			_btHeroUi;

	public uint				_heroCode;
	public int				_classType;
	public int				_armType;

	public string			_skillCode;
	public int				_skillCost;

	public HeroMover		_heroMover;

	/// <summary>
	/// The state string is matched against these names by substring; this class itself checks only
	/// betray.
	/// </summary>
	public enum State {
		stunned				,
		bound				,
		silent				,
		bleeding			,
		poison				,
		shocked				,
		betray				,
		reflection			,
		stone				,
		gold				,
		freeze				,
		armored				,
		weak				,
		cerberus_brand		,
		scared				,
		strong				,
		lethal				,
		doomed				,
		blessed				,
		mad					,
		crazy				,
		slow				,
		protected_prev_dmg	,
		m_protected_dracula ,
		protected_dracula	,
		m_protected_spr_atk	,
		agile				,
		revenge				,
		enhanced_hp_max		,
		fast				,
		perceived			,
		fortitude			,
		ignorant			,
		iron				,
		shrink				,
		discouraged			,
		encouraged			,
		recovery			,
		absorbed_phy_def	,
		absorbed_spr_def	,
		cursed				,
		guarded				,
		payback				,
		fascinated			,
		protected_mag_atk	,
		protected_lethal	,
		tough				,
		protected_leader	,
	}
    public enum HpVarType {
        Invalid,
        Damage,
        Heal
    }

	/// <summary>
	/// The last extra buff effect state that was started or ended, used to skip repeated calls.
	/// </summary>
	bool					_extra_buff_fx_applied	= false;
}
