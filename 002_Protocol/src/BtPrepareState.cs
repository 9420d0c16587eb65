/*
 * Runs the battle intro. On Activate every hero is moved to the background's z plus 1 with its
 * header UI hidden, and two timed events are queued per hero: an Appear_Battle animation and,
 * later, a return to its saved z. Update fires due events and, once the start-fight time passes,
 * shows the start-fight page, plays its sound, restores header UIs and turns on boost effects;
 * IsEnd waits for all events and the post-space time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Polled each frame by BtPrepareState; each subclass acts once when its trigger time is reached
/// and then reports done.
/// </summary>
public abstract class BtPrepareEvent
{
	public abstract void Update();		
	public abstract bool IsDone();
}

public class BtPrepareAppearBattle : BtPrepareEvent
{
	private bool	_isDone;

	public float	_triggerTime;
	public BtHero	_btHero;

	public BtPrepareAppearBattle()
	{
	}
	
	public override void Update()
	{
		if(this._isDone) 
		{
			return;
		}
		
		if( Time.time >= this._triggerTime)
		{
			Ani.Play(this._btHero.GetHeroSkelAni(), "Appear_Battle","Idle_Attack");
			this._isDone = true;
		}
	}
	
	public override bool IsDone()
	{
		return this._isDone;
	}		
}

public class BtPrepareZRecover : BtPrepareEvent
{
	private bool	_isDone;

	public float	_triggerTime;
	public BtHero	_btHero;
	public float	_recoverZ;
	

	public BtPrepareZRecover()
	{
	}
	
	public override void Update()
	{
		if(this._isDone) 
		{
			return;
		}
		
		if( Time.time >= this._triggerTime)
		{
			// Only z is changed, restoring the depth saved in Activate while keeping the current x
			// and y.
			Vector3 t = this._btHero._heroCmpt.gameObject.transform.position;
			t.z = this._recoverZ;
			this._btHero._heroCmpt.gameObject.transform.position = t;
			this._isDone = true;
		}
	}
	
	public override bool IsDone()
	{
		return this._isDone;
	}			
}

public class BtPrepareState : BtBaseState
{
	GameObject _uiStartFightPageGo;
	float _uiStartFightTime;
	
	float _activeTime = -1;
	float _deactiveTime = -1;
	
	List<BtPrepareEvent> _eventList = new List<BtPrepareEvent>();

	public BtPrepareState(BattlePlayer battle) : base(battle) 
	{
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.Prepare;
	}

	public void Init()
	{
		this._uiStartFightPageGo = Util.AddUiPage("UiPage/UI_StartFight", true, true, true, true);
		this._uiStartFightPageGo.SetActive(false);
	}

	public override void Uninit()
	{
		UnityEngine.GameObject.Destroy(this._uiStartFightPageGo);
		this._uiStartFightPageGo = null;
	}
	
	public override void Activate()
	{
		base.Activate();

		this._activeTime = Time.time;

		// Trigger times are staggered by hero index. With activation at 10, pre-space 0.5, gap 0.2
		// and z-recover 0.3, hero 0 appears at 10.5 and recovers at 10.8, hero 2 at 10.9 and 11.2;
		// accumulTime ends at the latest recovery, from which the start-fight and end times are
		// offset.
		float appearTime = _activeTime + BattleSetting.kBattlePreparePreSpaceTime;
		float accumulTime = _activeTime;

		float newZ = this._battle._battleBgGo.transform.position.z + 1.0f;

		List<BtHero> heroList = this._battle.GetHeroList();
		for(int i = 0;i < heroList.Count; ++i)
		{
			BtHero btHero = heroList[i];
			// on 활성화 되면 : 주의
			Util.Assert(btHero._heroCmpt.GetHeroHeaderUi().activeInHierarchy, string.Empty);
			// Each header UI is asserted to be active and then hidden until the start-fight page
			// appears.
			btHero._heroCmpt.GetHeroHeaderUi().SetActive(false);


			float appearBattleTriggerTime = appearTime + BattleSetting.kBattlePrepareAppearGapTime * i;

			float zRecoverTriggerTime = appearBattleTriggerTime + BattleSetting.kBattlePrepareZRecoverTime;
			accumulTime = Mathf.Max(accumulTime, zRecoverTriggerTime);
			
			BtPrepareAppearBattle appearE = new BtPrepareAppearBattle();
			appearE._triggerTime = appearBattleTriggerTime;
			appearE._btHero = btHero;
			
			BtPrepareZRecover zRecoverE = new BtPrepareZRecover();
			zRecoverE._triggerTime = zRecoverTriggerTime;
			zRecoverE._btHero = btHero;
			// The original z is saved before the hero is moved, so the recover event can put it
			// back.
			zRecoverE._recoverZ = btHero._heroCmpt.gameObject.transform.position.z;
			
			Vector3 t = btHero._heroCmpt.gameObject.transform.position;
			t.z = newZ;
			btHero._heroCmpt.gameObject.transform.position = t;

			this._eventList.Add(appearE);
			this._eventList.Add(zRecoverE);
		}
		
		this._uiStartFightTime = accumulTime + BattleSetting.kBattlePrepareUI_StartFight_modTime;
		
		this._deactiveTime = accumulTime + BattleSetting.kBattlePreparePostSpaceTime;
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		this._activeTime = -1;

		// Auto play is used when manual play is not possible or the user chose Auto; fast play
		// follows the user's auto mode setting.
		bool isAutoPlay = (Pj1._battlePlayer._isBtManualPossible == false) || ( GameData._userData._btPlayMode == UserData.BtPlayMode.Auto );

		_battle._newBattleUi.SetPlayMode( isAutoPlay, GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay, false );

	}

	public override void Update()

	{
		if(!IsActive())
		{
			return;
		}
		
		for(int i = 0; i < this._eventList.Count; ++i)
		{
			this._eventList[i].Update();
		}
		
		// The page's own active flag keeps this block from running again while the page stays
		// shown.
		if(Time.time >= this._uiStartFightTime && this._uiStartFightPageGo.activeInHierarchy == false)
		{
			this._uiStartFightPageGo.SetActive(true);
			Pj1._soundMgr.AddSound("sfx_fight", false);

			List<BtHero> heroList = this._battle.GetHeroList();
			for(int i = 0; i < heroList.Count; ++i)
			{
				BtHero btHero = heroList[i];

				btHero._heroCmpt.GetHeroHeaderUi().SetActive(true);

                // Boost effect only for warriors and specialists at full sp.
                if ((btHero._classType == BattleSetting.kClassType_Warrior || btHero._classType == BattleSetting.kClassType_Specialist) && btHero._sp >= BtHero.kSpGuageFullValue)
				{
					btHero._boostingFx.SetActive( true );
				}
			}
		}
	}
	
	public override bool IsEnd()
	{
		for(int i = 0; i < this._eventList.Count; ++i)
		{
			if( this._eventList[i].IsDone() == false )
			{
				return false;
			}
		}
		
		if(Time.time >= this._deactiveTime)
		{
			return true;
		}
		
		return false;
	}
}
