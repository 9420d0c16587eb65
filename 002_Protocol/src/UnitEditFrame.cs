/*
 * Runs the expedition deployment screen, where heroes move between a navigator list and a
 * formation grid before a battle is requested. Init registers the click and game-event handlers
 * and builds the sub-views. Active loads the background for the expedition level, takes the stage
 * after the last cleared one and shows the current team, while Deactive drops the per-visit state.
 * A pending pick lives in _hero and in _cellHero, which holds the cell the pick came from or null
 * for a navigator pick; the tooltip, navigator and grid callbacks set and clear both together. The
 * battle reply returns through OnGameEvent to _expeditionBattleStartHandler.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;

public class UnitEditFrame
{
	public delegate void ExpeditionBattleStartHandler(XmlDocument outputDoc);
	/// <summary>
	/// Invoked with the server reply to the battle start request; if it is left null, the reply is
	/// ignored.
	/// </summary>
	public ExpeditionBattleStartHandler _expeditionBattleStartHandler;
	
	public delegate void ExpeditionBattleCancelHandler();
	/// <summary>
	/// Runs when the second button of either message box opened from OnClick is pressed, so it must
	/// be set before those boxes can be answered.
	/// </summary>
	public ExpeditionBattleCancelHandler _expeditionBattleCancelHandler;
	
	/// <summary>
	/// Gates OnClick and OnGameEvent, which stay registered while the screen is hidden.
	/// </summary>
	bool _isActive = false;

	GameObject _pageGo;
	GameObject _mapGo;
	GameObject _tooltipParentGo;
	FormationEdit _formationEdit;
	HeroNaviExpedition _heroNaviForExpedition;
	HeroData.Hero _hero;
	FormationCell _cellHero;
	PopupLeaderChange _popupLeaderChange;
	ExpeditionStage _curStage;
	UnitView _unitView;

	public UnitEditFrame(){}

	public void Init()
	{
		// Registered once here and removed in Uninit, so Init and Uninit must be paired.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, new GameMgr.UiBtnOnClickHandler(OnClick));
		Pj1._gameMgr.RegisterGameEventHandler(this, new GameMgr.GameEventHandler(OnGameEvent));

		_pageGo = Util.AddUiPage(19,
								 "UiPage/UI_Hero_Deploy_Expedition",
								 true, 
								 true,
								 true,
								 true);

		_pageGo.SetActive(false);
		_tooltipParentGo = _pageGo.transform.Find("Anchor/tooltips").gameObject;
		_tooltipParentGo.SetActive(true);

		_formationEdit = new FormationEdit();
		_formationEdit.Init(_pageGo.transform.Find("Anchor/EditView").gameObject,
		                    OnSelectHeroEdit,
		                    null,
		                    null);
		_formationEdit.ShowHp(true);

		_heroNaviForExpedition = new HeroNaviExpedition();
		_heroNaviForExpedition.Init(_pageGo.transform.Find("Anchor/HeroNavi_Expedition").gameObject,
		                            OnSelectHeroNavi);

		_popupLeaderChange = new PopupLeaderChange();
		_popupLeaderChange.Init(_pageGo.transform.Find("Anchor/Popup_LeaderChange_New").gameObject, 
		                        ChangeLeaderHandler);

		_unitView = new UnitView();
		_unitView.Init(_pageGo.transform.Find("Anchor/UnitView_Monster").gameObject, null);

	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		
		_formationEdit.Uninit();
		_formationEdit = null;
		
		_heroNaviForExpedition.Uninit();
		_heroNaviForExpedition = null;
		
		_popupLeaderChange.Uninit();
		_popupLeaderChange = null;

        _unitView.Uninit();
        _unitView = null;

		_hero = null;
		_cellHero = null;
		_curStage = null;
		_tooltipParentGo = null;
		GameObject.Destroy(_pageGo);
		_pageGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active()
	{
		_isActive = true;

		// Levels 1, 2 and 3 map to backgrounds 1, 6 and 3, and any other level keeps 0. Level 2,
		// for example, loads BattleBg/BattleBg_06.
		int mapIdx = 0;
		
		if(GameData._expeditionData.Level == 1)
		{
			mapIdx = 1;
		}
		else if (GameData._expeditionData.Level == 2)
		{
			mapIdx = 6;
		}
		else if (GameData._expeditionData.Level == 3)
		{
			mapIdx = 3;
		}
		
		string goName = string.Format("BattleBg/BattleBg_{0:00}", mapIdx);

        Pj1._battlePlayer.wantedBattleBg = mapIdx;

        _mapGo = Util.CreateGameObject(ResourcesBundle.Load(goName), null, false);

		Camera camera = Camera.main.camera;
		_mapGo.transform.position = camera.transform.position;

		_pageGo.SetActive(true);
		
		_curStage = GameData._expeditionData.GetStageFromId(GameData._expeditionData.LastClearStage + 1);
		
		// Heroes at 0 hp are removed from the deployed team before it is shown. A team with no
		// deployed heroes is left as it is.
		for(int i = 0; i < GameData._expeditionData.GetMembersCount(); i++)
		{
			HeroData.Hero mem = GameData._expeditionData.GetMember(i);
			
			TeamData.Team team = GameData._expeditionData.GetCurTeam();
			
			if(team._dpHeroList.Count > 0 && mem._hp == 0)
			{
				team.DeleteDpHero(mem._id);
			}
		}

		_formationEdit.Active(GameData._expeditionData.GetCurTeam(), FormationEdit.Type.Expedition);
		_heroNaviForExpedition.Active(false);
		_unitView.View(_curStage.Team, true);

		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_원정);
		CommonUi._topUiOfCampPage.ActiveScochStonePoint();
		// Reset to 0 in Deactive; the tooltip paths below set it to 2 again after other code
		// clears it.
		CommonUi._layerOffset = 2;
	}

	public void Deactive()
	{
		_isActive = false;

		_hero = null;
		_cellHero = null;
		_curStage = null;

		if(_mapGo != null)
		{
			GameObject.Destroy(_mapGo);
		}

		_mapGo = null;

		_pageGo.SetActive(false);
		_unitView.Clear();		
		_heroNaviForExpedition.Deactive();
		_popupLeaderChange.Deactive();

		CommonUi._layerOffset = 0;
	}

	public void Update()
	{
		_heroNaviForExpedition.Update();
	}

	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{	
		// Only the battle start reply is consumed, and only while the screen is active; anything
		// else returns false.
		if(IsActive() == false)
		{
			return false;
		}

		switch(gameEvent)
		{
		case Pj1.GameEvent.ExpeditionBattleStartOutput:
			RecieveExpeditionBattleStart(eventData as XmlDocument);
			return true;
		}

		return false;
	}

	public void OnClick(GameObject uiObj)
	{
		if(IsActive() == false)
		{
			return;
		}

		switch(uiObj.name)
		{
		case "Bn_Fight":
			StartExpeditionBattle();
			break;
		case "Bn_Leader_Change":
			// With no deployed heroes the leader popup is not opened. Message 32 is shown instead,
			// and its second button runs the cancel handler through OnResultMsgBox.
			if(_formationEdit.GetCurTeam()._dpHeroList.Count == 0)
			{
				CommonUi._basicMsgBox.Activate(OnResultMsgBox, 
				                               32, 
				                               null,
				                               null,
				                               null,
				                               BasicMsgBox.Icon.None,
				                               null,
				                               BasicMsgBox.Type.Basic,
				                               null);
			}
			else
			{
				ChangeLeader();
			}
			break;
		case "Bn_Pause":
			CommonUi._basicMsgBox.Activate(OnResultMsgBox, 
			                               48, 
			                               null,
			                               null,
			                               "ok",
			                               BasicMsgBox.Icon.None,
			                               null,
			                               BasicMsgBox.Type.Basic,
			                               null);
			break;
		case "Bn_enemyInfo":
			CommonUi._layerOffset = 2;
			
			CommonTooltip ct = new CommonTooltip();
			ct.Init(_tooltipParentGo, CommonUi._tooltipRightPos + new Vector3(0,70,0),true,false);
			
			ct.SetFrame(new CommonUnit(), _curStage.Team, null, true, true, true);
			break;
		default:
			// A click on Bn_OutRange while a navigator hero is picked drops that pick, its tooltip
			// and the cells' click mode.
			if(_hero != null && uiObj.name == "Bn_OutRange")
			{
				if(_heroNaviForExpedition.GetSelectedHeroCode() != 0)
				{
					CommonUi.TooltipClear();
					CommonUi._layerOffset = 0;
					_heroNaviForExpedition.ClearSelection();
					_formationEdit.CanClickClear();
					_hero = null;
				}
			}

			break;
		}
		
		// Every click, including those handled in the switch above, is also passed on to the
		// formation editor and the leader popup.
		_formationEdit.OnClick(uiObj);
		_popupLeaderChange.OnClick(uiObj);
	}

	void CloseTooltipHandler(CommonTooltip tooltip)
	{
		// Closing the tooltip cancels the pending pick. A cell pick also unmarks its cell, and a
		// navigator pick also clears the navigator's selection.
		if(_hero != null && _cellHero != null)
		{
			_formationEdit.CanClickClear();
			_hero = null;
			_cellHero.IsSelect = false;
			_cellHero = null;
		}
		else if(_hero != null)
		{
			_formationEdit.CanClickClear();
			_hero = null;
			
			if(_heroNaviForExpedition.GetSelectedHeroCode() != 0)
			{
				_heroNaviForExpedition.ClearSelection();
			}
		}
	}

	void OnSelectHeroNavi(int index)
	{
		CommonUi.TooltipClear();

		// Index -1 means the navigator selection was cleared. Picking the same hero again only
		// resets the cells' click mode. With a cell pick pending, the cell pick is cancelled
		// instead of a new pick starting. Otherwise the hero becomes the pick, the cells become
		// targets for 영웅추가 and the hero's tooltip opens.
		if(index != -1)
		{
			if(_hero != null && 
			   _hero._code == _heroNaviForExpedition.GetSelectedHeroCode() )
			{
				_formationEdit.CanClickClear();
			}
			else if(_cellHero != null)
			{
				_heroNaviForExpedition.ClearSelection();
				_cellHero.IsSelect = false;
				_cellHero = null;
				_formationEdit.CanClickClear();
			}
			else if(_heroNaviForExpedition.GetSelectedHeroCode() != 0)
			{
				_hero = GameData._heroData.GetHeroDataFromCode(_heroNaviForExpedition.GetSelectedHeroCode());
				_formationEdit.CanClick(FormationCell.Click.영웅추가);
				
				CommonUi._layerOffset = 2;
				
				CommonTooltip ct = new CommonTooltip();
				ct._onCloseHandler = this.CloseTooltipHandler;
				ct.Init(_tooltipParentGo, CommonUi._tooltipRightPos + new Vector3(0,70,0),true,false);
				
				ct.SetFrameHeroInfo(new CommonHeroInfo(), _hero, true);
			}
		}
		else
		{
			if(_hero != null )
			{
				_formationEdit.CanClickClear();
				_hero = null;
			}
		}
	}

	void OnSelectHeroEdit(FormationCell heroCell)
	{
		// A cell in 영웅빼기 mode sends its hero back to the navigator. The hero is inserted before
		// the first member with hp at or below 0, so those members stay at the end; if no member
		// has such hp, it is added through InsertHero. The hero is then removed from the team.
		if(heroCell.CanClick == FormationCell.Click.영웅빼기)
		{
			List<uint> list = new List<uint>();
			list.InsertRange(0, _heroNaviForExpedition._heroNaviScrollList._heroCodeList);
			
			int insert = -1;
			
			for(int i = 0; i < list.Count; i++)
			{
				HeroData.Hero mem = GameData._expeditionData.GetMemberFromCode(list[i]);
				if(mem._hp <= 0)
				{
					insert = i;
					break;
				}
			}
			
			if(insert == -1)
			{
				_heroNaviForExpedition.InsertHero(heroCell.Hero._code);
			}
			else
			{
				list.Insert(insert, heroCell.Hero._code);
				_heroNaviForExpedition.UpdateHeroList(list , false);
			}
			
			_formationEdit.GetCurTeam().DeleteDpHero(heroCell.Hero._id);
			heroCell.Hero = null;
			_cellHero = null;
			_hero = null;
			_formationEdit.CanClickClear();
			
			// Re-activating rebuilds the grid from the team after the removal.
			_formationEdit.Active(_formationEdit.GetCurTeam(), FormationEdit.Type.Expedition);
			
			CommonUi.TooltipClear();
		}
		else if(_hero != null)
		{
			Swap(heroCell);
			
			_formationEdit.Active(GameData._expeditionData.GetCurTeam(), FormationEdit.Type.Expedition);
			_formationEdit.CanClickClear();
			
			_hero = null;
			
			if(_cellHero != null)
			{
				_cellHero.IsSelect = false;
				_cellHero = null;
			}
			
			CommonUi.TooltipClear();
		}
		else
		{
			// With nothing pending, the cell's hero becomes the pick and the cells switch to 위치변경,
			// so the next cell click chooses its new place.
			_cellHero = heroCell;
			_hero = heroCell.Hero;
			_formationEdit.CanClick(FormationCell.Click.위치변경);
			
			CommonUi._layerOffset = 2;
			
			CommonTooltip ct = new CommonTooltip();
			ct._onCloseHandler = this.CloseTooltipHandler;
			ct.Init(_tooltipParentGo, CommonUi._tooltipRightPos + new Vector3(0,70,0),true,false);
			
			ct.SetFrameHeroInfo(new CommonHeroInfo(), _hero, true);
		}
	}

	/// <summary>
	/// Moves the picked hero into cellHero. If that cell holds another hero and the pick came from
	/// the navigator, the picked hero takes that hero's position and leadership, and the other hero
	/// leaves the team. If the pick came from a cell, the two positions are exchanged. If the cell
	/// is empty, the picked hero is added at the cell's position.
	/// </summary>
	void Swap(FormationCell cellHero)
	{
		HeroData.Hero myHero = GameData._expeditionData.GetMemberFromCode(_hero._code);
		HeroData.Hero otherHero = null;
		
		if(cellHero.Hero != null)
		{	
			otherHero = GameData._expeditionData.GetMemberFromCode(cellHero.Hero._code);
		}
		
		TeamData.Team team = _formationEdit.GetCurTeam();
		
		BtPos pos = new BtPos();
		
		if(otherHero != null)
		{
			TeamData.Team.DpHero myDpHero = team.GetDpHero(myHero._id);
			TeamData.Team.DpHero otherDpHero = team.GetDpHero(otherHero._id);
			
			if(_cellHero == null)
			{	
				if(team._leaderHeroId == otherDpHero._id)
				{
					team._leaderHeroId = myHero._id;
				}
				
				team.AddDpHero(myHero._id, myHero._code, otherDpHero._pos);
				team.DeleteDpHero(otherDpHero._id);
			}
			else
			{
				// After the copies the two variables have traded records. The first call therefore
				// gives the other hero the picked hero's old position, and the second gives the
				// picked hero the other hero's position.
				TeamData.Team.DpHero tempDpHero = myDpHero.Copy();
				
				myDpHero = otherDpHero.Copy();
				otherDpHero = tempDpHero.Copy();
				
				team.AddDpHero(myDpHero._id, myDpHero._code, otherDpHero._pos);
				team.AddDpHero(otherDpHero._id, otherDpHero._code, myDpHero._pos);
			}
		}
		else
		{
			pos = _formationEdit.GetCellPos(cellHero);
			team.AddDpHero(myHero._id, myHero._code, pos);
			
			// The leader view is refreshed once the team has its first hero.
			if(team._dpHeroList.Count == 1)
			{
				_formationEdit.ViewLeader();
			}
		}
		
		cellHero.Hero = myHero;
		
		// A cell-to-cell move leaves the other hero, or null for an empty target, in the source
		// cell. A navigator pick instead removes the picked hero from the navigator list and
		// returns any replaced hero to it, before the first member with hp at or below 0 or at the
		// end.
		if(_cellHero != null)
		{
			_cellHero.Hero = otherHero;
			_cellHero = null;
		}
		else
		{
			List<uint> list = new List<uint>();
			list.InsertRange(0, _heroNaviForExpedition._heroNaviScrollList._heroCodeList);
			
			if(otherHero != null)
			{	
				int insert = -1;
				
				for(int i = 0; i < list.Count; i++)
				{
					HeroData.Hero mem = GameData._expeditionData.GetMemberFromCode(list[i]);
					if(mem._hp <= 0)
					{
						insert = i;
						break;
					}
				}
				
				if(insert == -1)
				{
					list.Add(otherHero._code);
				}
				else
				{
					list.Insert(insert, otherHero._code);
				}
			}
			
			list.Remove(myHero._code);
			
			_heroNaviForExpedition.UpdateHeroList(list, false);
		}
	}

	private void StartExpeditionBattle()
	{
		TeamData.Team team = _formationEdit.GetCurTeam();
		
		bool isAllSupporter = true;
		
		foreach(TeamData.Team.DpHero dpHero in team._dpHeroList)
		{
			// A supporter is not enough on its own; a team made only of supporters cannot start a
			// battle.
			if(TableData.GetInt("db_hero", dpHero._code.ToString(), "class") != BattleSetting.kClassType_Supporter)
			{
				isAllSupporter = false;
				break;
			}
		}
		
		// The empty check must come first, because isAllSupporter stays true for a team with no
		// heroes.
		if(team._dpHeroList.Count == 0)
		{
			CommonUi._basicMsgBox.Activate(null, 
			                               47,
			                               null,
			                               null,
			                               null,
			                               BasicMsgBox.Icon.None,
			                               null,
			                               BasicMsgBox.Type.Basic,
			                               null);
		}
		else if(isAllSupporter)
		{
			CommonUi._basicMsgBox.Activate(null, 
			                               59, 
			                               null,
			                               null,
			                               null,
			                               BasicMsgBox.Icon.None,
			                               null,
			                               BasicMsgBox.Type.Basic,
			                               null);
		}
		else
		{
			RequestExpeditionBattleStart();
		}
	}
	
	void RequestExpeditionBattleStart()
	{
		// The edited team is saved before the request, so the expedition data matches what is
		// sent.
		GameData._expeditionData.SetCurTeam(_formationEdit.GetCurTeam());
		
		Pj1.RequestWww("expedition_battle_start", 
		               Protocol.ExpeditionBattleStart.MakeInput(_curStage.Id, 
		                                                        _formationEdit.GetCurTeam()), 
		               true);

		// The stage id is also kept on Protocol.ExpeditionBattleEnd. The reply to this request
		// arrives through OnGameEvent.
		Protocol.ExpeditionBattleEnd.StageId = _curStage.Id;
	}
	
	void RecieveExpeditionBattleStart(XmlDocument outputDoc)
	{
		if(_expeditionBattleStartHandler != null)
		{
			_expeditionBattleStartHandler(outputDoc);
		}
	}
	
	void ChangeLeader()
	{
		_popupLeaderChange.Active(_formationEdit.GetCurTeam());
	}
	
	void ChangeLeaderHandler(uint id)
	{
		TeamData.Team curTeam = _formationEdit.GetCurTeam();
		
		// Re-activating redraws the formation so the new leader is shown.
		curTeam._leaderHeroId = id;
		
		_formationEdit.Active(curTeam, FormationEdit.Type.Expedition);
	}
	
	void OnResultMsgBox(BasicMsgBox.Button button, object customData01, object customData02)
	{
		if(button == BasicMsgBox.Button.Button02)
		{
			_expeditionBattleCancelHandler();
		}
	}
}
