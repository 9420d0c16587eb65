/*
 * Sends the end-of-battle request to the server and waits for its reply. Activate picks one
 * request name by dungeon type, PvP result presence or battle type, registers OnGameEvent with the
 * game manager and clears the shared result node. OnGameEvent then stores the battle_result node
 * from the reply on Pj1._battlePlayer, and IsEnd polls that node, so the state ends only after a
 * handled reply event arrives. For expedition battles the reply also updates hero values in the
 * expedition and hero data, enemy stats of the listed stage and the stored prize.
 */
using System;
using UnityEngine;
using System.Xml;

public class BtBattleEndProtocolState : BtBaseState
{
	public BtBattleEndProtocolState(BattlePlayer battle) : base(battle) 
	{
	}
	
	public override BtBaseState.Type GetStateType()
	{
		return BtBaseState.Type.BattleEndProtocolState;
	}

	public void Init()
	{


	}
	
	public override void Activate()
	{
		base.Activate();
		// The handler is registered before any request is issued so the reply is routed to
		// OnGameEvent; Deactivate removes it again.
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);

		// Clearing the result node keeps IsEnd false until OnGameEvent stores a new one; a node
		// left from an earlier battle would end this state at once.
		Pj1._battlePlayer._maunalBattle_BattleResultNode = null;

		// The branches are tested in order, so a temple dungeon takes precedence over the PvP and
		// battle-type checks; anything unmatched falls through to node_battle_end.
		if( Pj1._dungeon != null && Pj1._dungeon.GetDungeonTypeName() == "temple")
		{
			Pj1.RequestWww("dailydungeon_battle_end", 
				Protocol.DailyDungeonBattleEnd.MakeInput( Pj1._battlePlayer._manualBattleInitDoc, Pj1._battlePlayer._manualBattleUserSelRtsDoc, Pj1._battlePlayer._manualBattleResultDoc, Pj1._battlePlayer._isGiveup ), true);
		}
		else if( Pj1._battlePlayer._pvpSimResultDoc != null )
		{
			Pj1.RequestWww("pvp_battle_end", 
				Protocol.PvpBattleEnd.MakeInput( Pj1._battlePlayer._manualBattleInitDoc, Pj1._battlePlayer._manualBattleUserSelRtsDoc, Pj1._battlePlayer._manualBattleResultDoc, Pj1._battlePlayer._isGiveup ), true);

		}

		else if( Pj1._battlePlayer._battleType == BattlePlayer.BattleType.RaidBattle )
		{

			// The raid win flag is set on Protocol.RaidBattleEnd before the request is made:
			// giving up counts as 0, otherwise the winner team attribute of the battle result
			// decides, left giving 1 and right giving 0.
			if( Pj1._battlePlayer._isGiveup )
			{
				Protocol.RaidBattleEnd.win = 0;
			}
			else
			{
				XmlNode battleResultNode = Pj1._battlePlayer.GetBattleResultDoc();
				XmlNode winnerNode = battleResultNode.SelectSingleNode("battle/fin_stat/winner");
				string winner = winnerNode.Attributes["team"].Value;
				
				if( winner == "left" )
				{
					Protocol.RaidBattleEnd.win = 1;
				}
				else 
				{
					Util.Assert( winner == "right", string.Empty );
					Protocol.RaidBattleEnd.win = 0;
				}
			}
			
			
			// Unlike the other requests, the raid one passes the lists of user-selection and
			// record documents rather than single documents.
			Pj1.RequestWww("raid_battle_end", Protocol.RaidBattleEnd.MakeInput( Pj1._battlePlayer._manualBattleInitDoc, Pj1._battlePlayer._manualBattleUserSelRtsDocList, Pj1._battlePlayer._manualBattleRecordDocList,Pj1._battlePlayer._isGiveup ), true);
			

		}
		else if( Pj1._battlePlayer._battleType == BattlePlayer.BattleType.ExpeditionBattle )
		{
			Pj1.RequestWww("expedition_battle_end", Protocol.ExpeditionBattleEnd.MakeInput(
				Pj1._battlePlayer._manualBattleInitDoc,
				Pj1._battlePlayer._manualBattleUserSelRtsDoc,
				Pj1._battlePlayer._manualBattleResultDoc,
				Pj1._battlePlayer._isGiveup ), true);

		}
		else
		{
			Pj1.RequestWww("node_battle_end", Protocol.NodeBattleEnd.MakeInput( Pj1._battlePlayer._manualBattleInitDoc, Pj1._battlePlayer._manualBattleUserSelRtsDoc, Pj1._battlePlayer._manualBattleResultDoc, Pj1._battlePlayer._isGiveup ), true);
		}



	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		Pj1._gameMgr.UnregisterGameEventHandler(this);
	}
	
	public override void Update()
	{

	}
	
	public override bool IsEnd()
	{
		if( Pj1._battlePlayer._maunalBattle_BattleResultNode != null )
		{
			return true;
		}		

		return false;
	}
	
	/// <summary>
	/// Returns true only for the five end-reply events handled here. Each handled reply must hold
	/// node_battle_end/battle_result under its root, which is asserted right after it is selected.
	/// </summary>
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		bool ret = false;
		switch(gameEvent)
		{
		case Pj1.GameEvent.DailyDungeonBattleEndOutput:
			{
				XmlDocument doc = eventData as XmlDocument;
				Pj1._battlePlayer._maunalBattle_BattleResultNode= doc.DocumentElement.SelectSingleNode("./node_battle_end/battle_result");
				Util.Assert( Pj1._battlePlayer._maunalBattle_BattleResultNode != null, string.Empty );
				ret = true;
			}
			break;
		case Pj1.GameEvent.NodeBattleEndOutput:
			{
				XmlDocument doc = eventData as XmlDocument;
			
				// data
				XmlNode myNode		= doc.DocumentElement;
				// Node battle replies also carry a dice element whose first child text is the
				// marker list, handed on together with the dungeon's dice number list.
				XmlElement diceNode	= myNode["dice"];
				string mlist		= diceNode.FirstChild.Value;
				Util.GetMarkerDiceList( mlist, Pj1._dungeon._diceNoList );
			
				Pj1._battlePlayer._maunalBattle_BattleResultNode = doc.DocumentElement.SelectSingleNode("./node_battle_end/battle_result");
				Util.Assert( Pj1._battlePlayer._maunalBattle_BattleResultNode != null, string.Empty );
				ret = true;
			}			
			break;

		// Raid and PvP replies are handled alike: only the result node is stored.
		case Pj1.GameEvent.RaidBattleEndOutput:
		case Pj1.GameEvent.PvpBattleEndOutput:
			{
				XmlDocument doc = eventData as XmlDocument;
				Pj1._battlePlayer._maunalBattle_BattleResultNode = doc.DocumentElement.SelectSingleNode("./node_battle_end/battle_result");
				Util.Assert( Pj1._battlePlayer._maunalBattle_BattleResultNode != null, string.Empty );
				ret = true;
			}
			break;

		case Pj1.GameEvent.ExpeditionBattleEndOutput:
		{
			XmlDocument doc = eventData as XmlDocument;
			Pj1._battlePlayer._maunalBattle_BattleResultNode = doc.DocumentElement.SelectSingleNode("./node_battle_end/battle_result");
			Util.Assert( Pj1._battlePlayer._maunalBattle_BattleResultNode != null, string.Empty );

			// On a loss every hero in the current team's _dpHeroList gets hp 0 in both the member
			// and default data; the per-hero loop below may then overwrite hp for heroes the reply
			// lists.
			XmlNode battle_result = Pj1._battlePlayer._maunalBattle_BattleResultNode.SelectSingleNode("result");
			string resultStr = battle_result.InnerText;
			if( resultStr == "lose")
			{
				for( int i = 0; i < GameData._expeditionData.GetCurTeam()._dpHeroList.Count; ++i)
				{
					uint id = GameData._expeditionData.GetCurTeam()._dpHeroList[i]._id;
					GameData._expeditionData.GetMemberFromId( id )._hp = 0;
					GameData._expeditionData.GetHeroDefaultDataFromId( id ).Hp = 0;
				}
			}

			// Each hero element updates the expedition member, its default data and the inventory
			// hero, and only for attributes that are present, so absent ones keep their old
			// values. For example hp="120" sets all three hp fields to 120, while hp_max, level,
			// exp, next_exp and get_exp update only the member and inventory hero.
			XmlNodeList heroList = Pj1._battlePlayer._maunalBattle_BattleResultNode.SelectNodes("herolist/hero");
			foreach(XmlNode current in heroList)
			{
				uint id = Convert.ToUInt32( current.Attributes["id"].Value );
				HeroData.Hero expeditionHero = GameData._expeditionData.GetMemberFromId( id );
				HeroData.Hero inventoryHero = GameData._heroData.GetHeroData( id );
				ExpeditionData.HeroDefaultData defaultData = GameData._expeditionData.GetHeroDefaultDataFromId( id );

				// Hp
				if(current.Attributes["hp"] != null)
				{
					expeditionHero._hp = Convert.ToInt32( current.Attributes["hp"].Value );
					defaultData.Hp = expeditionHero._hp;
					inventoryHero._hp = expeditionHero._hp;
				}
				// Mp
				if(current.Attributes["mp"] != null)
				{
					expeditionHero._mp = Convert.ToInt32( current.Attributes["mp"].Value );
					defaultData.Mp = expeditionHero._mp;
					inventoryHero._mp = expeditionHero._mp;
				}
				// Sp
				if(current.Attributes["sp"] != null)
				{
					expeditionHero._sp = Convert.ToInt32( current.Attributes["sp"].Value );
					defaultData.Sp = expeditionHero._sp;
					inventoryHero._sp = expeditionHero._sp;
				}
				// Hp최대치
				if(current.Attributes["hp_max"] != null)
				{
					expeditionHero._hpMax = Convert.ToInt32( current.Attributes["hp_max"].Value );
					inventoryHero._hpMax  = Convert.ToInt32( current.Attributes["hp_max"].Value );
				}
				// Mp최대치
				if(current.Attributes["mp_max"] != null)
				{
				}
				// 레벨
				if(current.Attributes["level"] != null)
				{
					expeditionHero._level = Convert.ToInt32( current.Attributes["level"].Value );
					inventoryHero._level  = Convert.ToInt32( current.Attributes["level"].Value );
				}
				// 경험치
				if(current.Attributes["exp"] != null)
				{
					expeditionHero._exp = Convert.ToInt32( current.Attributes["exp"].Value );
					inventoryHero._exp = Convert.ToInt32( current.Attributes["exp"].Value );
				}
				// 다음 레벨까지 경험치
				if(current.Attributes["next_exp"] != null)
				{
					expeditionHero._nextExp = Convert.ToInt32( current.Attributes["next_exp"].Value );
					inventoryHero._nextExp = Convert.ToInt32( current.Attributes["next_exp"].Value );
				}
				// 금회 획득 경험치
				if(current.Attributes["get_exp"] != null)
				{
					expeditionHero._get_exp = Convert.ToInt32( current.Attributes["get_exp"].Value );
					inventoryHero._get_exp  = Convert.ToInt32( current.Attributes["get_exp"].Value );
				}
			}
			 // Stage and prize data come from the expedition_battle_end element under the reply
			 // root, not from battle_result.
			 XmlNode expeditionBattleEndNode = doc.DocumentElement.SelectSingleNode("expedition_battle_end");
	
			// Only the first stages/stage element is read; its monster_team heroes are looked up
			// by id in the stage's team and cast to ExpeditionEnemy.
			XmlNode stageNode = expeditionBattleEndNode.SelectSingleNode("stages/stage");
			if( stageNode != null )
			{
				int	  stageId    = Convert.ToInt32( stageNode.Attributes["id"].Value );
				ExpeditionStage stage = GameData._expeditionData.GetStageFromId( stageId );

				XmlNodeList memberList = stageNode.SelectNodes("monster_team/hero");
				if( memberList != null )
				{
					foreach(XmlNode current in memberList)
					{
						uint id = Convert.ToUInt32( current.Attributes["id"].Value );
						ExpeditionEnemy expeditionEnemy = stage.Team.GetDpHero( id ) as ExpeditionEnemy;

						// Each listed rate attribute that is present is passed by name with its
						// integer value to SetFinalStatsBonus; absent ones are skipped.
						string[] attrubutes    = new string[] { "phy_atk_r", "mag_atk_r", "spr_atk_r" , "phy_def_r", "mag_def_r", "spr_def_r","hp_max_r" };
						foreach(string attrName in attrubutes)
						{
							if(current.Attributes[attrName] != null)
								expeditionEnemy.SetFinalStatsBonus(attrName,Convert.ToInt32( current.Attributes[attrName].Value ));
						}

						// Hp
						if(current.Attributes["hp"] != null)
							expeditionEnemy.Hp = Convert.ToInt32( current.Attributes["hp"].Value );

						// Sp
						if(current.Attributes["sp"] != null)
							expeditionEnemy.Sp = Convert.ToInt32( current.Attributes["sp"].Value );
						
						// Mp
						if(current.Attributes["mp"] != null)
							expeditionEnemy.Mp = Convert.ToInt32( current.Attributes["mp"].Value );

					}
					
				}

			}

			// BattlePrize is assigned even when the node is null, so a reply without prize clears
			// it; a present node is also parsed by Util.GetPrizeData, whose out values are not
			// used here.
			XmlNode prizeNode = expeditionBattleEndNode.SelectSingleNode("prize");
						GameData._expeditionData.BattlePrize = prizeNode;
			if( prizeNode != null )
			{				
				int	prize_id,amulet_id,loot_num,lv,gold,stone,potion_s,potion_l,pickel, prize_attr_id;
				int	heart,heart_leaf,heart_hp,induce_sp,skill_book,ph;
				Util.GetPrizeData(prizeNode, out prize_id, out amulet_id, out loot_num, out lv, out gold, out stone,
					out potion_s, out potion_l, out pickel, out prize_attr_id, out heart, out heart_leaf, out heart_hp,
					out induce_sp, out skill_book, out ph, true);
			}

			
			ret = true;
		}
		break;

		}
		
		return ret;
	}
	
}
