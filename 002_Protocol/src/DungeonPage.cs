using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// The dungeon map entered from the camp with its map_initialize reply. A node clicked plays its
/// story cinema, if any, then starts its node battle for the user's team; winning the map's last
/// node clears the map and returns to the camp; losing a node battle ends the visit there too.
/// </summary>
public class DungeonPage : BasePage
{
	GameObject _pageGo;
	bool _isNodeBattleWaiting;

	public override string GetPageName()
	{
		return "DungeonPage";
	}

	public override void Init()
	{
		base.Init();
		_pageGo = Util.AddUiPage("UiPage/UI_DungeonPage");
	}

	public override void Uninit()
	{
		base.Uninit();
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	/// <summary>
	/// Pj1._dungeon is set before Init, which builds the map through it.
	/// </summary>
	public override void Activate()
	{
		base.Activate();
		XmlElement mapNode = GameData._dungeonData._mapInitXmlData.DocumentElement["map_initialize"];
		Pj1._dungeon = new Dungeon();
		Pj1._dungeon.Init(Util.ToInt32(mapNode.GetAttribute("map_id")), "normal", 0, 0);
		Util.GetMarkerDiceList(mapNode.GetAttribute("dice"), Pj1._dungeon._diceNoList);
		Protocol.ClientStepReport.ReportClientStep("DungeonNormal Start " + Pj1._dungeon._mapId);
		_isNodeBattleWaiting = false;
		_pageGo.SetActive(true);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Pj1._dungeon.Uninit();
		Pj1._dungeon = null;
		_pageGo.SetActive(false);
	}

	public override void Update()
	{
		if (Pj1._battlePlayer == null)
		{
			Pj1._dungeon.Update();
			if (_isNodeBattleWaiting && !Pj1._dungeon._cinemaPlayer.IsPlaying())
			{
				_isNodeBattleWaiting = false;
				Pj1.RequestWww("node_battle_start", Protocol.Common.MakeInput("node_battle_start", "map_id", Pj1._dungeon._mapId.ToString(), "team_id", GameData._teamData._teamList[0]._id.ToString()));
			}
		}
		else if (!Pj1._battlePlayer.IsEnd())
		{
			Pj1._battlePlayer.Update();
		}
		else
		{
			EndNodeBattle();
		}
	}

	public override void LateUpdate()
	{
		if (Pj1._battlePlayer != null && !Pj1._battlePlayer.IsEnd())
			Pj1._battlePlayer.LateUpdate();
	}

	/// <summary>
	/// The battle ends after its result page; the map shows again, unless the battle was lost.
	/// </summary>
	void EndNodeBattle()
	{
		bool isWin = Pj1._battlePlayer.IsBattleWin();
		bool isMapClear = isWin && Pj1._dungeon.IsLastNode(Pj1._dungeon.GetCurNode());
		Pj1._battlePlayer.DeactivateBattleSeq();
		Pj1._battlePlayer.DeactivateBattleEnv();
		Pj1._battlePlayer.Uninit();
		Pj1._battlePlayer = null;
		Pj1._dungeon.SetVisible(true);
		_pageGo.SetActive(true);
		if (isMapClear)
			Pj1.RequestWww("map_clear", Protocol.Common.MakeInput("map_clear", "map_id", Pj1._dungeon._mapId.ToString(), "step", ((int)MapStep.Class.CLEAR).ToString()));
		else if (!isWin)
		{
			Protocol.ClientStepReport.ReportClientStep("DungeonNormal End(lose) " + Pj1._dungeon._mapId);
			SetNextPage("CampMainPage");
		}
	}

	/// <summary>
	/// The node battle runs as the BattleTest_ManualPlay run type runs its battle.
	/// </summary>
	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.NodeBattleStartOutput:
			Pj1._dungeon.SetVisible(false);
			_pageGo.SetActive(false);
			Pj1._battlePlayer = new BattlePlayer();
			Pj1._battlePlayer.Init(true);
			Pj1._battlePlayer.ActivateBattleEnv_ForManualBattle("normal", false);
			Pj1._battlePlayer.ActivateBattleSeq_ForManualBattle((eventData as XmlDocument).DocumentElement["node_battle_start"], null);
			return true;
		case Pj1.GameEvent.MapClearOutput:
			Protocol.ClientStepReport.ReportClientStep("DungeonNormal End(clear) " + Pj1._dungeon._mapId);
			SetNextPage("CampMainPage");
			return true;
		}
		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_Close")
		{
			SetNextPage("CampMainPage");
		}
		else if (uiObj.GetComponent<NodeControlComponent>() != null)
		{
			DgNode node = new DgNode(uiObj.transform);
			Pj1._dungeon.SetCurNode(node);
			ArrayList sceneNoList = Pj1._dungeon._cinemaTrigger.GetSceneNo(node.GetNodeId(), "node");
			if (sceneNoList.Count > 0)
				Pj1._dungeon._cinemaPlayer.Play(Pj1._dungeon._mapId, (int)sceneNoList[0], false);
			_isNodeBattleWaiting = true;
		}
	}
}
