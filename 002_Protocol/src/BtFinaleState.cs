/*
 * Plays the end-of-battle presentation: decides whether the player won, shows the Win or Lose UI
 * object, plays the win animation and voice on the living heroes of the winning side, and ends
 * after the longest of those animations. Init must run first to hide both UI objects and store an
 * optional old-server result node, which selects the first of three ways Activate finds the
 * winner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class BtFinaleState : BtBaseState
{	
	XmlNode _oldServerBattleResultNode;
	float _endTargetTime;
	
	public BtFinaleState(BattlePlayer battle) : base(battle) 
	{
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.Finale;
	}

	public void Init(XmlNode oldServerBattleResultNode)
	{
		this._oldServerBattleResultNode = oldServerBattleResultNode;
		
		Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Win").gameObject.SetActive(false);
		Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Lose").gameObject.SetActive(false);
	}
	
	public override void Activate()
	{
		base.Activate();


		Pj1._soundMgr.AllClearSound();
		XmlNode battleResultNode = null;
		bool isPlayerWin = true;
		XmlNode finStatNode = null;


		// The first branch whose inputs exist decides: the old-server node's result text, then the
		// manual start node's user_side against the result winner team, then the PvP start
		// document's user_side against that winner team. With none, isPlayerWin stays true but
		// finStatNode stays null.
		if (this._oldServerBattleResultNode != null)
		{
			// 전(前) 서버식 UI가 필요할 때만 실행됩니다.

			battleResultNode = this._oldServerBattleResultNode;

			if( _oldServerBattleResultNode.SelectSingleNode("./result") != null)
			{
				if( _oldServerBattleResultNode.SelectSingleNode("./result").FirstChild.Value != "win" )
				{
					isPlayerWin = false;
				}
			}
			Util.Assert( Pj1._battlePlayer._pvpSimResultDoc != null, string.Empty);
			finStatNode = Pj1._battlePlayer._pvpSimResultDoc.SelectSingleNode("./res/battle/fin_stat");
		}
		else if ( Pj1._battlePlayer._battleStartNode != null && Pj1._battlePlayer._manualBattleResultDoc != null)
		{
			// 새 서버식 UI입니다.

			battleResultNode = Pj1._battlePlayer._maunalBattle_BattleResultNode;

			XmlNode initStatNode = Pj1._battlePlayer._battleStartNode.SelectSingleNode("./init_stat");
			string playerSide = initStatNode.Attributes["user_side"].Value;
			XmlNode winnerNode = Pj1._battlePlayer._manualBattleResultDoc.SelectSingleNode("./battle/fin_stat/winner");
			string winner = winnerNode.Attributes["team"].Value;

			if( playerSide != winner )
			{
				isPlayerWin = false;
			}
			finStatNode = Pj1._battlePlayer._manualBattleResultDoc.DocumentElement.SelectSingleNode("./fin_stat");
		}
		else if( Pj1._battlePlayer._pvpSimResultDoc != null && Pj1._battlePlayer._manualBattleResultDoc != null)
		{
			// 새 서버식 UI입니다.
			battleResultNode = Pj1._battlePlayer._maunalBattle_BattleResultNode;
			Util.Assert( battleResultNode != null, string.Empty );
			XmlNode initFinStatNode = Pj1._battlePlayer._pvpSimResultDoc.DocumentElement.SelectSingleNode("./node_battle_start/init_stat");
			XmlNode winnerNode = Pj1._battlePlayer._manualBattleResultDoc.SelectSingleNode(	"./battle/fin_stat/winner");
			
			if( initFinStatNode.Attributes["user_side"].Value !=  winnerNode.Attributes["team"].Value )
			{
				isPlayerWin = false;
			}
			finStatNode = Pj1._battlePlayer._manualBattleResultDoc.DocumentElement.SelectSingleNode("./fin_stat");
		}


		// Win is shown only when a fin_stat node was found and the player won; a missing fin_stat
		// always shows Lose.
		if( finStatNode != null && isPlayerWin)
		{
			Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Win").gameObject.SetActive(true);
		}
		else
		{
			Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Lose").gameObject.SetActive(true);
		}			


		
		// A missing fin_stat or a right winner picks the right team. mt keeps the longest Win
		// duration, so with 1.2 and 0.8 second animations the state ends 1.2 seconds after
		// activation; with no living hero it ends at the next IsEnd check.
		float mt = 0;		
		List<BtHero> heroList = Pj1._battlePlayer._leftTeamHeroList;
		if( finStatNode == null
			|| finStatNode["winner"].Attributes["team"].Value == "right")
		{
			heroList = Pj1._battlePlayer._rightTeamHeroList;
		}

		for(int i =0; i < heroList.Count; ++i)
		{
			BtHero btHero = heroList[i];
			if(btHero._hp > 0)
			{
				mt = Mathf.Max( Ani.GetDur( btHero.GetHeroSkelAni(), "Win", 0), mt);
				Ani.Play(btHero.GetHeroSkelAni(), "Win");

				// The voice is queued only when the composed sound name is non-empty.
				string soundname = Util.ComposeHeroCharacterSoundName( "mlv_win", TableData.GetStr("db_hero", btHero._heroCode.ToString(), "character") );
				if( soundname.Length > 0 )
					Pj1._soundMgr.AddSound(soundname, false);

			}
		}
		
		
		_endTargetTime = Time.time + mt;
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Win").gameObject.SetActive(false);
		Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/Lose").gameObject.SetActive(false);
	}

	public override void Update()
	{

	}
	
	public override bool IsEnd()
	{
		if( Time.time >= this._endTargetTime)
		{
			return true;
		}
		
		return false;
	}
}
