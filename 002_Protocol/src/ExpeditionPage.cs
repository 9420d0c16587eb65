using System.Xml;
using UnityEngine;

/// <summary>
/// The expedition opened from the camp. The expedition_start reply opens the team screen
/// (UnitEditFrame); its battle start runs the stage's battle in Pj1._battlePlayer, a win takes the
/// stage prize and the team screen then offers the next stage; its cancel goes back to the camp.
/// </summary>
public class ExpeditionPage : BasePage
{
	private UnitEditFrame _unitEditFrame;

	public override string GetPageName()
	{
		return "ExpeditionPage";
	}

	public override void Activate()
	{
		base.Activate();

		// An expedition not yet started takes all the user's heroes as its members.
		if (GameData._expeditionData.GetMembersCount() == 0)
			GameData._expeditionData._memberList.AddRange(GameData._heroData._regularHeroDataList);
		Pj1.RequestWww("expedition_start", Protocol.ExpeditionStart.MakeInput(), true);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		if (_unitEditFrame != null)
		{
			_unitEditFrame.Deactive();
			_unitEditFrame.Uninit();
			_unitEditFrame = null;
			Pj1._battlePlayer.Uninit();
			Pj1._battlePlayer = null;
		}
		CommonUi._topUiOfCampPage.Deactive();
	}

	public override void Update()
	{
		if (_unitEditFrame != null && _unitEditFrame.IsActive())
			_unitEditFrame.Update();

		if (Pj1._battlePlayer == null || Pj1._battlePlayer.IsActiveBattleSeq() == false)
			return;
		if (Pj1._battlePlayer.IsEnd() == false)
			Pj1._battlePlayer.Update();
		if (Pj1._battlePlayer.IsEnd())
			EndBattle();
	}

	public override void LateUpdate()
	{
		if (Pj1._battlePlayer != null && Pj1._battlePlayer.IsActiveBattleSeq() && Pj1._battlePlayer.IsEnd() == false)
			Pj1._battlePlayer.LateUpdate();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.ExpeditionStartOutput:
			// The team screen hands its battle background to the battle player, which is kept
			// until the page closes.
			Pj1._battlePlayer = new BattlePlayer();
			Pj1._battlePlayer.Init(true);
			Pj1._battlePlayer._battleType = BattlePlayer.BattleType.ExpeditionBattle;
			_unitEditFrame = new UnitEditFrame();
			_unitEditFrame.Init();
			_unitEditFrame._expeditionBattleStartHandler = StartBattle;
			_unitEditFrame._expeditionBattleCancelHandler = () => SetNextPage("CampMainPage");
			_unitEditFrame.Active();
			return true;
		case Pj1.GameEvent.ExpeditionPrizeAcquireOutput:
			GameData._expeditionData.LastClearStage = Protocol.ExpeditionBattleEnd.StageId;
			_unitEditFrame.Active();
			return true;
		}
		return false;
	}

	/// <summary>
	/// BattleUi pauses an expedition battle's give-up without asking; the expedition asks here.
	/// </summary>
	public override void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_GiveUpBattle" && Pj1._battlePlayer != null && Pj1._battlePlayer._curState != null && Pj1._battlePlayer._curState.GetStateType() == BtBaseState.Type.Turn
			&& Pj1._battlePlayer._playOrder == BattlePlayer.PlayOrder.Play)
			CommonUi._basicMsgBox.Activate(Pj1._battlePlayer._newBattleUi.OnMsgBoxResult, BattleUi.kGiveupMsgIndex, null, null, "GiveUpBattle");
	}

	private void StartBattle(XmlDocument outputDoc)
	{
		_unitEditFrame.Deactive();
		CommonUi._topUiOfCampPage.Deactive();
		Pj1._battlePlayer.ActivateBattleEnv_ForManualBattle();
		Pj1._battlePlayer.ActivateBattleSeq_ForManualBattle(outputDoc.DocumentElement["node_battle_start"]);
	}

	/// <summary>
	/// A win asks for the stage prize; a loss goes back to the team screen, which leaves the fallen
	/// heroes out.
	/// </summary>
	private void EndBattle()
	{
		bool isWin = Pj1._battlePlayer._maunalBattle_BattleResultNode["result"].InnerText == "win";
		Pj1._battlePlayer.DeactivateBattleSeq();
		Pj1._battlePlayer.DeactivateBattleEnv();

		if (isWin)
			Pj1.RequestWww("expedition_prize_acquire", Protocol.ExpeditionPrizeAcquire.MakeInput(Protocol.ExpeditionBattleEnd.StageId), true);
		else
			_unitEditFrame.Active();
	}
}
