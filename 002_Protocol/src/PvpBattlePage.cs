/*
 * Plays back a PvP battle that was already decided, from an XML battle document, through the
 * shared Pj1._battlePlayer. Activate creates that player, hides the camp main page background and
 * starts the recorded sequence. Update and LateUpdate then drive it each frame until it reports
 * its end, and hand the same battle type and document to the owning PvpPage's result page.
 * Deactivate tears the player down, clears the shared reference and shows the camp background
 * again.
 */
using System.Xml;
using UnityEngine;

public class PvpBattlePage
{
    private bool _isActive;
    public BattlePlayer.UserInfo _leftUserInfo;
    public BattlePlayer.UserInfo _rightUserInfo;

    private PvpPage _pvpPage;
    private XmlDocument _battleDoc;

    private NeBattleSeq _nodeBattle;

    private BattleType _battleType;

    public enum BattleType
    {
        WinStreak = 0,
        Revenge = 1,
        Review = 2,
    }

    public void Init(PvpPage pvpPage)
    {
        _pvpPage = pvpPage;
        // Registration is keyed by this object and must be matched by Uninit, which removes both
        // handlers.
        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
        Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
    }

    public void Uninit()
    {
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
        Pj1._gameMgr.UnregisterGameEventHandler(this);
        _pvpPage = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Activate(BattleType battleType, XmlDocument battleDoc, BattlePlayer.UserInfo leftUserInfo = null, BattlePlayer.UserInfo rightUserInfo = null)
    {
        _isActive = true;
        _leftUserInfo = leftUserInfo;
        _rightUserInfo = rightUserInfo;

        // Only one battle player may exist at a time; the assert fails if a previous one was not
        // cleared by Deactivate.
        Util.Assert(Pj1._battlePlayer == null, string.Empty);
        Pj1._battlePlayer = new BattlePlayer();
        Pj1._battlePlayer.Init(true);

        CampMainPage campMainPage = Pj1._gameMgr._stageMgr._curStage._pageTable["CampMainPage"] as CampMainPage;
        campMainPage.SetVisibleAsBackground(false);

        _battleType = battleType;
        _battleDoc = battleDoc;
        Util.Assert(Pj1._battlePlayer.IsActiveBattleSeq() == false, string.Empty);
        Pj1._battlePlayer.ActivateBattleEnv_ForSimResultPlay(_battleDoc, 1, leftUserInfo, rightUserInfo);
        Pj1._battlePlayer.ActivateBattleSeq_ForSimResultPlay(0);
    }

    public void Deactivate()
    {
        _isActive = false;
        // Sequence and environment are shut down only if the sequence is still running, and the
        // sequence goes first.
        if (Pj1._battlePlayer.IsActiveBattleSeq() == true)
        {
            Pj1._battlePlayer.DeactivateBattleSeq();
            Pj1._battlePlayer.DeactivateBattleEnv();
        }

        Pj1._battlePlayer.Uninit();
        Pj1._battlePlayer = null;

        CampMainPage campMainPage = Pj1._gameMgr._stageMgr._curStage._pageTable["CampMainPage"] as CampMainPage;
        campMainPage.SetVisibleAsBackground(true);

        ResourcesBundle.UnloadAllMemoryData(false, true);
        ResourcesBundle.UnloadUnusedAssets();
    }

    public void Update()
    {
        if (IsActive() == false)
            return;

        if(Pj1._battlePlayer.IsActiveBattleSeq() == true)
        {
			if(Pj1._battlePlayer.IsEnd() == false)
			{
				Pj1._battlePlayer.Update();
			}
			
			// IsEnd is checked again after the update, so the result page opens in the same frame
			// the battle ends. The IsActive guard keeps it from being activated again on later
			// frames.
			if (Pj1._battlePlayer.IsEnd() == true)
			{
				if (_pvpPage._pvpBattleResultPage.IsActive() == false)
				{
					_pvpPage._pvpBattleResultPage.Activate(_battleType, _battleDoc);
				}
			}
        }
    }

    public void LateUpdate()
    {
        if (IsActive() == false)
            return;

		if (Pj1._battlePlayer.IsActiveBattleSeq() == true && Pj1._battlePlayer.IsEnd() == false)
            Pj1._battlePlayer.LateUpdate();
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        if (IsActive() == false)
            return false;

        // Every event is reported as unhandled, whether the page is active or not.
        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        if (IsActive() == false)
            return;
    }


    public void OnResultMsgBox(BasicMsgBox.Button button, object customData01, object customData02)
    {
        if (button == BasicMsgBox.Button.LeftButtonOrOk)
        {
            string msgXmlName = customData01 as string;

            if (msgXmlName == "BreakFriend")
            {
            }
        }
    }
}
