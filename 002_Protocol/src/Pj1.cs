/*
 * Holds the program's global state as static fields: manager and UI page objects, the current
 * language and server, layer lookup tables, and a gate that lets only one web request run at a
 * time. RequestWww sends a named request through the game manager's GameObject only when none is
 * in flight. Otherwise it parks the request in _updateProtocolDic under a unique "name*n" key.
 * UpdateRequestWww sends one parked entry once the gate is clear and then removes it. The file
 * also defines a frame counter component and Pj1Obj, a base class with empty lifecycle and event
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

//==================================================================================================
//==================================================================================================
public class Pj1
{
    /// <summary>
    /// Event IDs passed to OnGameEvent handlers together with an object payload.
    /// </summary>
    public enum GameEvent
    {
        AnimationTimeSecPass,
        UnixTimeSecPass,

        HtPurchaseInitFinished,
        PurchaseCheckOutput,
        PurchaseCheckFinished,

        MemberSignupOutput,
        MemberLoginOutput,
        MemberPlatformChangeOutput,
        UsernameRegisterOutput,
        CampInitializeOutput,
        EventPrizeAcquireOutput,
        ExternalFriendInviteOutput,

        HeroEquipOutput,
        HeroUnequipOutput,

        HeropicStockOutput,
        HeropicBuyOutput,
        HeropicOpenOutput,
        HeropicConsumeOutput,
        HeropicExchangeOutput,
        HeropicSelectOutput,
        ShopHeroPicOutput,
        HeroPicListOutput,
        HeroBasicInfoOutput,
        HeroBookInfoOutput,
        HeroBookPrizeOutput,
        HeroPicUseOutput,
        HeroPicConsumeOutput,

        MarkerBuyOutput,
        FoodBuyOutput,
        SilverBuyOutput,
        GoldBuyOutput,
        GoldBuyStep1Output,
        GoldBuyStep2Output,
        GoldBuyStep3Output,
        MarkerActiveOutput,
        ScochStoneBuyOutput,

        StockBuyOutput,
        CardBuyOutput,

        QuestInfoOutput,
        QuestThessiaAcceptOutput,
        QuestThessiaGiveUpOutput,
        QuestThessiaPrizeOutput,
        QuestNpcAcceptOutput,
        QuestNpcGiveUpOutput,
        QuestNpcPrizeOutput,

        TutorialInfoOutput,

        FriendListOutput,
        FriendBreakOutput,
        FriendFindOutput,
        FriendTeamOutput,

        FriendPointGiveOutput,
        FriendPointTakeOutput,

        FriendRequestListOutput,
        FriendRecommendListOutput,
        FriendRequestOutput,
        FriendDenyOutput,
        FriendAcceptOutput,

        PvpInfoOutput,
        PvpMatchfindOutput,
        PvpBattleOutput,
        PvpLifeRestoreOutput,
        PvpGiveupOutput,
        PvpPrizeOutput,
        PvpRecordsOutput,
        PvpReviewOutput,

        PvpTeamInfoOutput,

        PvpRankInfoOutput,
        PvpThisWeekRewardOutput,
        PvpLastWeekRewardOutput,
        PvpTargetListOutput,
        PvpBattleStartOutput,
        PvpBattlePrizeListOutput,
        PvpBattlePrizeOutput,
        PvpRetryOutput,
        PvpRecordOutput,
        PvpReplayOutput,
        PvpLastSeasonPrizeOutput,
        PvpBattleEndOutput,
        PvpFriendInfoOutput,

        UpdateHero,
        UpdateItemList,
        ItemSellOutput,
        ItemUpgradeOutput,
        ItemExtractOutput,
        ItemPolishOutput,
        CardSellOutput,

        ChapterListOutput,
        DailyDungeonInfoOutput,

        UpdateFood,
        ItemStoreOutput,
        ItemBuyOutput,
        LostItemListOutput,
        LostItemBuyOutput,
        ItemGambleListOutput,
        ItemGambleOutput,
        ItemGambleMissMatchOutput,
        CardGambleOutput,

        DispatchListOutput,
        DispatchStartOutput,
        DispatchReduceTimeOutput,
        DispatchGiveupOutput,
        DispatchCompleteOutput,

        CommonUpdateUserInfo,

        MapInitializeOutput,
        CardUseOutput,
        CardAcquireOutput,
        NodeExpOutput,
        NodeBattleOutput,
        NodeBattleStartOutput,
        NodeBattleEndOutput,
        NodeBattleRetryOutput,
        NodeReviveOutput,
        NodeThiefOutput,
        MapClearPrizeOutput,
        MapClearOutput,
        DailyDungeonStartOutput,
        DailyDungeonCherryAcuqireOutput,
        DailyDungeonBattleStartOutput,
        DailyDungeonBattleEndOutput,
        DailyDungeonBattleRetryOutput,
        DailyDungeonCardUseOutput,
        DailyDungeonCardAcquireOutput,
        DailyDungeonGargoyle,
        DailyDungeonExpOutput,
        DailyDungeonEndOutput,
        DailyDungeonReviveOutput,

        TeamAddOutput,
        CooltimeResetOutput,
        HeroDevelopExpOutput,
        HeroDeleteOutput,
        HeropicSellOutput,

        RaidInfoOutput,
        RaidFriendListOutput,
        RaidMerceneryListOutput,
        RaidBattleStartOutput,
        RaidBattleEndOutput,

        MessageListOutput,
        MessageAcquireOutput,
        ExpeditionInfoOutput,
        ExpeditionStartOutput,
        ExpeditionBattleStartOutput,
        ExpeditionBattleEndOutput,
        ExpeditionEndOutput,
        ExpeditionPrizeAcquireOutput,

        AttendanceCheckOutput,
        AttendanceAlreadyCheck,
        GoldSupplyContractOutput,

        DailyGoldBuyStep1Output,
        DailyGoldBuyStep2Output,
        DailyGoldBuyStep3Output,
        GoldSupplyAcquireOutput,

        LimitedSaleBuyOutput,
        LimitedSaleBuyStep1Output,
        LimitedSaleBuyStep2Output,
        LimitedSaleBuyStep3Output,

        EventInfoOutput,
        CBTsurveyOutput,

        SecureTypeReportOutput,
        ServerTimeInfoOutput,
        EventNoticeInfoOutput,

        MapInfoOutput,
        MapFailOutput,
        CouponUseOutput
    };

    public const int kMainCamLayerIdx = -1;
    public const int kBgUiLayerIdx = -2;
    public const int kPopupUiLayerIdx = 10;

    /// <summary>
    /// Stage and Popup reuse the index constants above, so Stage is -1 and Popup is 10.
    /// </summary>
    public enum Layer
    {
        Stage = kMainCamLayerIdx,
        Popup = kPopupUiLayerIdx,
        Max = 3,
        Catharsis = 30,
        Thanos = 31,
    }

    public static int _languageIndex
    {
        get
        {
            // Linear search of the language code table; when nothing matches, the loop runs to the
            // end and the array length is returned, one past the last valid index.
            int i;
            for ( i = 0; i < OptionConfig.kLanguageTextCodeString.Length; i++ )
                if ( _languageCode == OptionConfig.kLanguageTextCodeString[i] )
                    break;

            return i;
        }
    }

    public static HtHiveData _htHiveData = new HtHiveData();

    /// <summary>
    /// Starts null; RequestWww sends through it, so it must hold the game manager before the first
    /// request goes out.
    /// </summary>
    public static GameMgr _gameMgr = null;
    public static titleMain _titleMain = null;
    public static SoundMgr _soundMgr = new SoundMgr();
    public static FxMgr _fxMgr = new FxMgr();
    public static BtTriggerMgr _btTriggerMgr = new BtTriggerMgr();
    public static BattleUiMgr _battleUiMgr = null;
    public static BattleFxMgr _battleFxMgr = new BattleFxMgr();
    public static DailyQuestMgr _dailyQuestMgr = new DailyQuestMgr();
    public static OptionPopupPage _optionPopupPage = new OptionPopupPage();
    public static BackButtonMgr _backBtnMgr = new BackButtonMgr();
    public static EventIconPage _eventIconPage = new EventIconPage();
    public static NotificationPage _notificationPage = new NotificationPage();
    public static PopupMessagePrizeAcquire _popupPrizeAcquire = new PopupMessagePrizeAcquire();
    public static TutorialMgr _tutorialMgr = null;
    public static TutorialTipViewUi _tutorialTipViewUi = new TutorialTipViewUi();
    public static CinemaPlayer _toolCinema = null;
    public static Dungeon _dungeon = null;
    public static GameObject _mapGo = null;
    public static BattlePlayer _battlePlayer = null;
    public static FullCinemaMgr _fullCinemaMgr = new FullCinemaMgr();
    public static LoadingWindow _loadingWindow = new LoadingWindow();

    /// <summary>
    /// Name of the request in flight; empty means none is pending and the next call may send.
    /// </summary>
    public static string _phpName = string.Empty;
    public static XmlDocument _inputProtocol = null;

    public static Dictionary<int, int> _layerIdxToUnityLayerNoDict = new Dictionary<int,int>();
    public static Dictionary<int, int> _unityLayerNoToLayerIdxDict = new Dictionary<int, int>();

    /// <summary>
    /// Defaults to the first code in the language table.
    /// </summary>
    public static string _languageCode = OptionConfig.kLanguageTextCodeString[0];

    public static Server _server = Server.Dev;
    /// <summary>
    /// Requests queued while another is in flight, keyed "name*n"; the part before '*' is the
    /// request name.
    /// </summary>
    public static Dictionary<string, XmlDocument> _updateProtocolDic = new Dictionary<string,XmlDocument>();
    
    public enum Server
    {
        Dev,
        Review,
        Live
    }

	public static void RequestWww( string phpName, XmlDocument inputProtocol, bool showWaitingPopup = true )
	{
        // A request with the same name as the one in flight is dropped, not queued.
        if ( _phpName == phpName )
            return;

        if ( _phpName != string.Empty )
        {
            // The count of keys starting with the name seeds the suffix, and the while loop moves
            // it past any key already taken, e.g. with Foo*0 and Foo*1 queued, a third call stores
            // Foo*2.
            int cnt = 0;
            foreach ( KeyValuePair<string, XmlDocument> dic in _updateProtocolDic )
            {
                if ( dic.Key.StartsWith( phpName ) )
                    cnt++;
            }

            while ( _updateProtocolDic.ContainsKey( phpName + "*" + cnt ) )
                cnt++;

            _updateProtocolDic.Add( phpName + "*" + cnt, inputProtocol );

            // Queued entries are later sent with the waiting popup on, whatever showWaitingPopup
            // was here.
            return;
        }

		Util.Print( phpName );

        if ( showWaitingPopup && CommonUi._waitingPopup != null )
            CommonUi._waitingPopup.SetActive(true);

        // Setting _phpName closes the gate, so later calls go to the queue until it is empty
        // again.
        _phpName = phpName;
        _inputProtocol = inputProtocol;

        // The fields are set before SendMessage, so they already hold this request's name and
        // document when the receiver runs.
        _gameMgr.gameObject.SendMessage( "RequestWww", showWaitingPopup );
	}

	public static void UpdateRequestWww()
	{
        // Nothing is sent while a request is still in flight.
        if ( _phpName != string.Empty )
            return;

        if ( _updateProtocolDic.Count == 0 )
            return;

        // Takes whichever entry the dictionary enumerates first, which is not promised to be the
        // order the entries were added.
        var enumerator = _updateProtocolDic.GetEnumerator();
        enumerator.MoveNext();

        string phpName = enumerator.Current.Key.Split( '*' )[0];
        // _phpName is empty here, so this call sends at once instead of queueing again; the entry
        // is removed only afterwards.
        Pj1.RequestWww( phpName, enumerator.Current.Value, true );

        _updateProtocolDic.Remove( enumerator.Current.Key );
	}

}

//==================================================================================================
//==================================================================================================
public class Pj1FrameRate : MonoBehaviour
{
    private float _eTime = 0;
    private int _count = 0;

    void Update ()
    {
        _eTime += Time.deltaTime;
        _count++;

        // Once more than a second has built up, shows the frame count for that span on the
        // attached UILabel and starts over; time beyond one second is dropped, not carried over.
        if ( _eTime > 1.0f )
        {
            GetComponent<UILabel>().text = _count.ToString();

            _eTime = 0;
            _count = 0;
        }
    }
}

//==================================================================================================
//==================================================================================================
public abstract class Pj1Obj
{
    /// <summary>
    /// Protected, so only subclasses can be created.
    /// </summary>
    protected Pj1Obj()
    {
    }
    
    /// <summary>
    /// Every hook is empty and OnGameEvent returns false, so a subclass overrides only the hooks it
    /// needs.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual void Uninit()
    {
    }

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }

    public virtual void Update()
    {
    }

    public virtual bool OnGameEvent( Pj1.GameEvent gameEvent, object eventData )
    {
        return false;
    }

    public virtual void OnClick( GameObject uiObj )
    {
    }
}
