/*
 * Acts as the scene's central driver. Start maps camera layers into the Pj1 lookup tables and then
 * runs the Init coroutine, which loads tables and common UI one step per frame and picks what to
 * run from _runType. Init sets _isInit only at its very end, and Update and the per-frame
 * subsystem ticks stay idle until then. Clicks and game events are fanned out from keyed handler
 * tables through snapshot arrays. RequestWww parses each server XML reply and routes it by the
 * root "type" attribute to a Protocol handler. It also pools hero models and plays keyed, timed
 * sequences of FX callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GameMgr : MonoBehaviour {
	/// <summary>
	/// Size of both handler snapshot arrays. Once 1024 handlers are registered, copying the next
	/// one writes past the end of the array, which throws IndexOutOfRangeException after the
	/// assert.
	/// </summary>
	private const int kMaxHandlerCnt = 1024;

        public bool _igaworksUnityPluginAOSInit = false;
	/// <summary>
	/// Latch for Update's catch block: only the first frame exception is reported and gets a popup.
	/// Error_MoveToIntro clears it so a later exception can be reported again.
	/// </summary>
	private bool _errorReport = false;
	/// <summary>
	/// Start stops early for DoNothing. Init branches on CinemaPlay and the two BattleTest values,
	/// and every other value builds a StageMgr. Update's battle restart loop is skipped only for
	/// Online, and LateUpdate ticks the battle only in the two BattleTest modes.
	/// </summary>
	public RunType _runType; // Inspector 에서 런 타입 설정.

    /// <summary>
    /// True from the start of RequestWww until it finishes, including its catch path.
    /// RetryRequestWww sets it again before re-sending.
    /// </summary>
    public bool _isRequestWWW = false;
    /// <summary>
    /// Set when the retry popup is shown for a failed or "retry" response. RetryRequestWww clears
    /// it when the user retries.
    /// </summary>
    public bool _isRequestError = false;
    public bool _appQuit;

	/// <summary>
	/// Created near the end of Init, so the PopHeroModel, unload and GiveBackHeroModel methods must
	/// not be called before Init has reached that step.
	/// </summary>
	public GameObjPool _heroModelPool;
    public GameObject _backGroundPage;

	/// <summary>
	/// Created only in Init's default branch, so it stays null in the cinema and battle-test modes.
	/// Most users check it for null before touching it.
	/// </summary>
	public StageMgr _stageMgr;

	private DevPage _devPage = null;

    /// <summary>
    /// Assigned in the Inspector and may contain null slots, which are skipped. Entries are looked
    /// up by asset name and pre-parsed on a background thread during Init.
    /// </summary>
    public SkeletonDataAsset[] skeletonDataAsset;

	/// <summary>
	/// Online, Offline and DungeonTest all take Init's default StageMgr path. They differ only
	/// where code compares against Online, such as the battle restart loop in Update.
	/// </summary>
	public enum RunType {
		Online, // Inspector 작업 시.
		Offline, // Inspector 작업 시.
		DungeonTest, // Inspector 작업 시.
		DoNothing, // Inspector 작업 시.
		CinemaPlay, // Inspector 작업 시.

		BattleTest_ManualPlay, // Inspector 작업 시.
		BattleTest_SimResultPlay, // Inspector 작업 시.
	}

	/// <summary>
	/// Used only when _runType is CinemaPlay, as the map and scene passed to CinemaPlayer.Play.
	/// </summary>
	public int _cinemaPlayMapId = 1010; // Inspector 작업 시.
	public int _cinemaPlaySceneNo = 1; // Inspector 작업 시.

    // NOTE : loop per second
	private int _animationTimeSec;
	/// <summary>
	/// Together with _animationTimeSec, holds the last whole second seen. Update raises one event
	/// each time the truncated value changes. For example, Time.time 4.99 truncates to 4 and a
	/// later 5.02 truncates to 5, so AnimationTimeSecPass fires once.
	/// </summary>
	private long _unixTimeSec;

	/// <summary>
	/// Set only after the last step of Init. Update returns immediately while it is false.
	/// </summary>
	private bool _isInit = false;
    /// <summary>
    /// Init progress in the range 0 to 1, raised after each step and read through GetInitValue. It
    /// reaches 1 one frame before _isInit becomes true.
    /// </summary>
    private float _initvalue = 0f;

	/// <summary>
	/// Filled by AdjustOrthographicSize. LateUpdate forces its localScale back to _screenRateValue
	/// whenever they differ.
	/// </summary>
	private Transform _rootTr;

    /// <summary>
    /// Worker thread started by Init to run CreateThreadSkeleton. It is a background thread, so it
    /// does not keep the process alive on exit.
    /// </summary>
    private System.Threading.Thread _thread;

	private Dictionary<object, UiBtnOnClickHandler> _uiBtnOnClickHandlerTable = new Dictionary<object, UiBtnOnClickHandler>();
	/// <summary>
	/// Handlers are copied from the table into this reused array before any is called. A handler
	/// can then register or unregister others without breaking the enumeration, and a removed
	/// handler still gets the current click.
	/// </summary>
	private UiBtnOnClickHandler[] _uiBtnOnClickHandlerArray = new UiBtnOnClickHandler[kMaxHandlerCnt];

	public delegate void UiBtnOnClickHandler(GameObject uiObj);

	private Dictionary<object, GameEventHandler> _gameEventHandlerTable = new Dictionary<object, GameEventHandler>();
	/// <summary>
	/// Snapshot array for OnGameEvent, used the same way as the click snapshot, so the table may
	/// change while events are being delivered.
	/// </summary>
	private GameEventHandler[] _gameEventHandlerArray = new GameEventHandler[kMaxHandlerCnt];

	/// <summary>
	/// OnGameEvent ignores the bool returned by handlers.
	/// </summary>
	public delegate bool GameEventHandler(Pj1.GameEvent gameEvent, object eventData);

	public delegate void TimeCb(object param);

	/// <summary>
	/// Static, so the orthographic adjustment runs on the first initialized frame of the process
	/// and is not repeated if a new GameMgr is created later.
	/// </summary>
	private static bool _orthographicSizeAdjusted = false;

	private static long _temp_appDisableTime = 0;

	public static Dictionary<object, UiBtnOnClickHandler> tempUnregOnClick = new Dictionary<object, UiBtnOnClickHandler>();
	public static Dictionary<object, UiBtnOnClickHandler> tempStackOnClick = new Dictionary<object, UiBtnOnClickHandler>();

	/// <summary>
	/// Root scale captured right after the orthographic adjustment. LateUpdate restores it each
	/// frame if anything else changed the root scale.
	/// </summary>
	private Vector3 _screenRateValue = Vector3.one;
	/// <summary>
	/// Value returned by Util.AdjustOrthographicSize, kept for other code to read.
	/// </summary>
	public float _cameraOthographicSize = 1;

	/// <summary>
	/// -1 means not yet fetched. OnGameEvent queries HtCore once, on the first UnixTimeSecPass, and
	/// keeps the result.
	/// </summary>
	private int _htCoreVersion = -1;


    public Vector3 GetScreenRateVector()
    {
        return _screenRateValue;
    }

    public bool IsInit()
    {
        return _isInit;
    }

    public float GetInitValue()
    {
        return _initvalue;
    }

	/// <summary>
	/// Activates tr and then recurses into every child, so the whole subtree ends up active.
	/// Recursion depth equals the hierarchy depth.
	/// </summary>
	private static void SetActiveAll(Transform tr) {
		tr.gameObject.SetActive(true);
		for (int i = 0; i < tr.childCount; i++) {
			var child = tr.GetChild(i);
			SetActiveAll(child);
		} // for i.
	}

	/// <summary>
	/// Releases global subsystems when this object is destroyed. Only the tutorial manager is
	/// null-checked, because PopupMsg_MoveToIntro can set it to null. Unused assets are unloaded
	/// last, after the subsystems have let go of them.
	/// </summary>
	void OnDestroy() {
		MostFrontTouchPanelForResume.Uninit();
		MostFrontTouchPanelForSkip.Uninit();

		Pj1._fullCinemaMgr.Uninit();
        Pj1._loadingWindow.Uninit();
        Pj1._soundMgr.Uninit();
        Pj1._fxMgr.Uninit();
        Pj1._dailyQuestMgr.Uninit();
        Pj1._tutorialTipViewUi.Uninit();
        Pj1._optionPopupPage.Uninit();

        if(Pj1._tutorialMgr != null) Pj1._tutorialMgr.Uninit();

        ResourcesBundle.UnloadUnusedAssets();
	}

    /// <summary>
    /// Starts the plugin before Start runs. A SystemException is reported instead of being thrown,
    /// so the object still goes on to Start.
    /// </summary>
    void Awake()
    {
        try
        {
            IgaworksUnityPluginAOS.InitPlugin();
            IgaworksUnityPluginAOS.Common.startApplication();
        }
        catch (System.SystemException e)
        {
            ErrorReport.SendErrorReportBugSnap(e);
        }
    }

	/// <summary>
	/// One-time scene setup. It builds the two layer maps in Pj1 and then starts Init unless an
	/// "Intro" object is present. A SystemException anywhere here is reported, and the rest of the
	/// setup is skipped.
	/// </summary>
	void Start () {
        try
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Util.RestorePlayTimeScale();

            // Returns before Pj1._gameMgr is assigned and before any layer mapping, so in
            // DoNothing mode no init or update work ever happens.
            if (_runType == RunType.DoNothing) {
                return;
            }

            Transform myTr = GetComponent<Transform>();
            var root = myTr.root;

            // Publishes this instance globally. Update raises its time events through this
            // reference.
            Pj1._gameMgr = this;

            // Seeds both clocks with the current second, so the first Update does not fire the
            // time events unless a second boundary has actually passed.
            _animationTimeSec = (int)Time.time;
            _unixTimeSec = Util.GetUnixTimestampUtcNow();

            // The Stage and Popup layer indices map to the unity layers of the main camera and of
            // the "Camera_Popup" object. Dictionary.Add would throw on a duplicate key even
            // without the assert, and the catch below reports it.
            Util.Assert(!Pj1._layerIdxToUnityLayerNoDict.ContainsKey((int)Pj1.Layer.Stage), "");
            Pj1._layerIdxToUnityLayerNoDict.Add((int)Pj1.Layer.Stage, Camera.main.gameObject.layer);
            Util.Assert(!Pj1._layerIdxToUnityLayerNoDict.ContainsKey((int)Pj1.Layer.Popup), "");
            Pj1._layerIdxToUnityLayerNoDict.Add((int)Pj1.Layer.Popup, GameObject.Find("Camera_Popup").layer);

            // For each layer index below Max, probes "Camera_i_0", "Camera_i_1" and so on until
            // one is missing. For example, if Camera_3_0 and Camera_3_1 exist, the probe stops at
            // Camera_3_2, and anything after a gap is never found. These entries map a unity layer
            // number to itself.
            for (int i = 0; i < (int)Pj1.Layer.Max; i++) {
                for (int j = 0; ; j++) {
                    var cameraGo = GameObject.Find(string.Format("Camera_{0}_{1}", i, j));
                    if (cameraGo != null) {
                        int unityLayerNo = cameraGo.layer;
                        Util.Assert(!Pj1._layerIdxToUnityLayerNoDict.ContainsKey(unityLayerNo), "");
                        Pj1._layerIdxToUnityLayerNoDict.Add(unityLayerNo, unityLayerNo);
                    }
                    else {
                        break;
                    }
                } // for j.
            } // for i.

            // Builds the reverse map from unity layer to layer index. Two keys pointing at the
            // same unity layer trip the assert, and the Add then throws.
            foreach (int layerNo in Pj1._layerIdxToUnityLayerNoDict.Keys) {
                int layerNo2 = Pj1._layerIdxToUnityLayerNoDict[layerNo];
                Util.Assert(!Pj1._unityLayerNoToLayerIdxDict.ContainsKey(layerNo2), "");
                Pj1._unityLayerNoToLayerIdxDict.Add(layerNo2, layerNo);
            }


			// Init starts here only when no "Intro" object exists. Otherwise StartInit stays
			// available as a public call.
			if( GameObject.Find("Intro") == null ) StartInit();
        }
        catch (System.SystemException e)
        {
            ErrorReport.SendErrorReportBugSnap(e);
        }
    }

    /// <summary>
    /// On pause, the local notifications are set and the session ends. A running full cinema is
    /// reset; otherwise, during a dungeon or an active battle, the resume touch panel is shown. On
    /// resume, notifications are cleared, the session restarts and event info is requested again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            NotificationManager.Instance.SetLocalPushNotification();
            IgaworksUnityPluginAOS.Common.endSession();

			if( Pj1._fullCinemaMgr != null && Pj1._fullCinemaMgr.IsActive() ) {
				Pj1._fullCinemaMgr.Reset();
			}
            else if (Pj1._dungeon != null || (Pj1._battlePlayer != null && Pj1._battlePlayer.IsActiveBattleSeq()))
            {
                MostFrontTouchPanelForResume.On( );
            }
        }
        else
        {
            NotificationManager.Instance.Clear();
            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();

            // Clears the cached login flag if the platform no longer reports the player as
            // authenticated after returning to the foreground.
            if( VELSABEX.GoogleLogin._isLogined == true && GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () == false ) {
                VELSABEX.GoogleLogin._isLogined = false;
            }

            ForegroundMgr.Instance.RequestEventInfo();

        }
    }

    /// <summary>
    /// Computes the orthographic size from every camera under this object's parent and records the
    /// root scale that results. Update calls it once, guarded by the static flag.
    /// </summary>
    public void AdjustOrthographicSize() {
		// Json UiPage 생성 전까지는, NGUI [UI Root] 와는 독립적으로 설정해야함.
		_rootTr = Util.GetRoot().transform;
		_cameraOthographicSize = Util.AdjustOrthographicSize(transform.parent.gameObject.GetComponentsInChildren<Camera>(), _rootTr);
		_screenRateValue = _rootTr.localScale;
	}

	/// <summary>
	/// Each call starts a new Init coroutine. Nothing prevents a second call from running a second
	/// init.
	/// </summary>
	public void StartInit() {
		StartCoroutine(Init());
	}

    /// <summary>
    /// Runs on the worker thread started in Init. Init does not wait for it, and later frames
    /// continue while it parses each non-null asset.
    /// </summary>
    void CreateThreadSkeleton()
    {
        // 로딩 시, Triangulator.cs 호출이 오버헤드가 큼.
        // 리소스 찍으면서 최초 한 번 Thread 로 처리해줌.
        for (int i = 0; i < skeletonDataAsset.Length; ++i)
        {
            if (skeletonDataAsset[i] != null)
            {
                skeletonDataAsset[i].GetSkeletonData(false);
            }
        }
    }

    /// <summary>
    /// Staged startup. Each step ends with yield return null, so at most one step runs per frame
    /// and _initvalue can be shown between steps. Tables load before the common UI pages are built,
    /// and run-mode setup and page inits follow. _isInit is set last, which releases Update.
    /// </summary>
    IEnumerator Init() {
        _initvalue = 0f;

        yield return null;

        // Sound is initialized only if no factory exists yet, so a second Init does not re-create
        // it.
        if (Pj1._soundMgr._soundFactory == null) {
            Pj1._soundMgr.Init();
        }

        _initvalue = 0.01f;
        yield return null;

		Pj1._fullCinemaMgr.Init();

        GameData.Init();
        _initvalue = 0.1f;
		yield return null;

		// Loads the base tables and preloads bundles, then each custom table by name on its own
		// frame, in the order listed below.
		TableData.LoadTables();
		ResourcesBundle.PreLoading( );
		_initvalue = 0.125f;
		yield return null;

		TableData.LoadCustomTable("db_text_ui");
		_initvalue = 0.15f;
		yield return null;

		TableData.LoadCustomTable("db_hero");
		_initvalue = 0.175f;
		yield return null;

		TableData.LoadCustomTable("db_skill");
		_initvalue = 0.20f;
		yield return null;

		TableData.LoadCustomTable("db_dispatch");
		_initvalue = 0.225f;
		yield return null;

		TableData.LoadCustomTable("db_book");
		_initvalue = 0.25f;
		yield return null;

		TableData.LoadCustomTable("db_marker");
		_initvalue = 0.275f;
		yield return null;

		TableData.LoadCustomTable("db_gold");
		_initvalue = 0.28f;
		yield return null;
        
		TableData.LoadCustomTable("db_product");
		_initvalue = 0.3f;
		yield return null;
        
        TableData.LoadCustomTable("db_itemBase");
		_initvalue = 0.325f;
		yield return null;
        
        TableData.LoadCustomTable("db_itemUpgrade");
		_initvalue = 0.35f;
		yield return null;
        
        TableData.LoadCustomTable("db_cherry");
		_initvalue = 0.375f;
		yield return null;
        
		TableData.LoadCustomTable("db_specialties");
		_initvalue = 0.4f;
		yield return null;

		TableData.LoadCustomTable("db_dailyQuest");
		_initvalue = 0.425f;
		yield return null;
        
		TableData.LoadCustomTable("db_popupString");
		_initvalue = 0.45f;
		yield return null;

		TableData.LoadCustomTable("db_loading");
		_initvalue = 0.475f;
		yield return null;

		TableData.LoadCustomTable("db_marker_price");
		_initvalue = 0.5f;
		yield return null;

		TableData.LoadCustomTable("db_wanted");
		_initvalue = 0.525f;
		yield return null;

		TableData.LoadCustomTable("db_npc");
		_initvalue = 0.55f;
		yield return null;

		TableData.LoadCustomTable("db_text_chapter_title");
		_initvalue = 0.575f;
		yield return null;

		TableData.LoadCustomTable("db_help");
		_initvalue = 0.60f;
		yield return null;

		TableData.LoadCustomTable("db_tactical_card");
		_initvalue = 0.625f;
		yield return null;

		TableData.LoadCustomTable("db_book_hero_collection");
		_initvalue = 0.65f;
		yield return null;

		TableData.LoadCustomTable("db_book_hero_collection_info");
        _initvalue = 0.675f;
		yield return null;

        TableData.LoadCustomTable("db_msg_title");
        _initvalue = 0.69f; 
        yield return null;

        TableData.LoadCustomTable("db_notification");

        // Forces a collection once all tables are loaded, before the UI pages are built.
        System.GC.Collect();

        _initvalue = 0.7f;
        yield return null;

        Hangul.Init();
        _initvalue = 0.725f;
        yield return null;

        XmlRes.Init();
        BattleSetting.Init();
        _initvalue = 0.725f;
		yield return null;

		// Creates the common, frame, fade and waiting UI pages. The frame's debug label is emptied
		// and hidden.
		CommonUi._commonGo = Util.AddUiPage("UiPage/UI_Common", true, true, true, true);
		CommonUi.Init();
		CommonUi._commonGo.SetActive(true);

        CommonUi._frameUi = Util.AddUiPage("UiPage/UI_Frame", true, true, true, true);
        CommonUi._frameUi.SetActive(true);
        CommonUi._frameUi.transform.Find("Anchor/Label_DebugInfo").GetComponent<UILabel>().text = string.Empty;
        CommonUi._frameUi.transform.Find("Anchor/Label_DebugInfo").gameObject.SetActive(false);
        _initvalue = 0.8f;
		yield return null;

		// The fade page goes on the Catharsis layer and starts active.
		CommonUi._fadeInOutUi = Util.AddUiPage((int)Pj1.Layer.Catharsis, "UiPage/UI_FadeInOut", true, true, true, true);
		CommonUi._fadeInOutUi.SetActive(true);
        _initvalue = 0.825f;
		yield return null;

		// The waiting popup goes on the Thanos layer and starts hidden. OnClick drops every click
		// while it is active.
		CommonUi._waitingPopup = Util.AddUiPage((int)Pj1.Layer.Thanos, "UiPage/UI_Popup_Waiting", true, true, true, true);
		CommonUi._waitingPopup.SetActive(false);
        _initvalue = 0.85f;
		yield return null;

		CommonUi._basicMsgBox = new BasicMsgBox();
		CommonUi._basicMsgBox.Init();
        _initvalue = 0.875f;

        yield return null;

        // GameMgr 에서 Init, Update 호출
        CommonUi._topUiOfCampPage = new CommonTopUI();
        CommonUi._topUiOfCampPage.Init();

        _initvalue = 0.925f;
        // Starts skeleton parsing off the main thread. Progress stays at 0.925 until the pool and
        // FX step finishes on the next frame.
        _thread = new System.Threading.Thread(CreateThreadSkeleton);
        _thread.IsBackground = true;
        _thread.Start();

        yield return null;

        // Creates the hero model pool under "/Root/HeroModelPool" before any run mode can ask for
        // a model.
        _heroModelPool = new GameObjPool();
		_heroModelPool.Init("/Root/HeroModelPool");
		Pj1._battleUiMgr = new BattleUiMgr();

        Pj1._fxMgr.Init();
		_initvalue = 0.95f;
		yield return null;

		// Exactly one branch runs. CinemaPlay plays the configured cinema, the BattleTest modes
		// load their XML from relative paths, and every other run type creates the StageMgr.
		if (_runType == RunType.CinemaPlay) {
			GameData._userData._userSid = "형수는사기꾼"; // 컷신 플레이 시, 기본 Sid 후킹.
			Pj1._toolCinema = new CinemaPlayer();
			Pj1._toolCinema.Init();
        
			Pj1._toolCinema.Play(_cinemaPlayMapId, _cinemaPlaySceneNo, true);
		}
		else if( _runType == RunType.BattleTest_ManualPlay ) {
			// Manual battle test: the battle player starts with Init(true) from the
			// "./res/node_battle_start" node of ManualPlay.xml and no earlier result. Update
			// restarts it in place when it finishes.
			XmlDocument testDoc = new XmlDocument( );
			testDoc.Load("BattleTest/ManualPlay.xml");

 			Pj1._battlePlayer = new BattlePlayer();
			Pj1._battlePlayer.Init(true);

			Pj1._battlePlayer.ActivateBattleEnv_ForManualBattle("normal", false);
			Pj1._battlePlayer.ActivateBattleSeq_ForManualBattle(testDoc.SelectSingleNode("./res/node_battle_start"), null);
		}
		else if (_runType == RunType.BattleTest_SimResultPlay)
		{
			// Simulation replay test: the battle player uses Init(false) and activates with the
			// whole SimResultPlay.xml document.
			XmlDocument testDoc = new XmlDocument( );
			testDoc.Load("BattleTest/SimResultPlay.xml");

 			Pj1._battlePlayer = new BattlePlayer();
			Pj1._battlePlayer.Init(false);

			Pj1._battlePlayer.ActivateBattleEnv_ForSimResultPlay(testDoc, 1, null, null);
			Pj1._battlePlayer.ActivateBattleSeq_ForSimResultPlay(0); // 현재 Tutorial 인 적이 없으므로 항상 0번으로 시뮬레이션 돌림.
		}
		else {
			_stageMgr = new StageMgr();
			_stageMgr.Init();
		}
        
		// Progress reaches 1 before the final page inits. IsInit is still false until the last
		// line below.
		_initvalue = 1f;
		yield return null;

        Pj1._loadingWindow.Init();
        Pj1._dailyQuestMgr.Init();
        Pj1._tutorialTipViewUi.Init();
        Pj1._optionPopupPage.Init();        //Tip Popup 으로 사용되기에 튜토리얼 이후에 생성되어야함.

		Pj1._eventIconPage.Init(); // NOTE : Option Popup 이후 생성
        Pj1._notificationPage.Init();// NOTE : EventIconPage 이후 생성
        Pj1._popupPrizeAcquire.Init();
        GameData._bookData.SetNecessaryHeroCode();

        MostFrontTouchPanelForResume.Init();
        MostFrontTouchPanelForSkip.Init();

        _isInit = true;
	}

    /// <summary>
    /// Linear search by asset name. Returns the first non-null match, or null if there is none.
    /// </summary>
    public SkeletonDataAsset FindDataAsset(string name)
    {
        for (int i = 0; i < skeletonDataAsset.Length; ++i)
        {
            if (skeletonDataAsset[i] != null && skeletonDataAsset[i].name == name)
            {
                return skeletonDataAsset[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Converts the hero code into a person code and builds the name
    /// "Hero_&lt;number&gt;_SkeletonData". Every entry with that name is parsed, not only the first
    /// one.
    /// </summary>
    public void PreLoadDataAsset(string code)
    {
        string personCode = Util.GetThreeFiguresHeroPersonCodeStr( code );
        string dic = "Hero_" + Util.GetThreeFiguresNoStr( personCode ) + "_SkeletonData";

        for(int i=0; i<skeletonDataAsset.Length; ++i)
        {
            if (skeletonDataAsset[i] != null && skeletonDataAsset[i].name == dic)
            {
                skeletonDataAsset[i].GetSkeletonData(false);
            }
        }
    }

    /// <summary>
    /// Does nothing until Init has finished. Inside the try, a running full cinema or an active
    /// loading window returns early, which also skips the UI, back-button and login updates after
    /// the catch. An exception in the try is reported once and leads to a move-to-intro or exit
    /// popup.
    /// </summary>
    void Update() {
		if (!_isInit) {
			return;
		} // if.

        // Runs before the try block, so any exception it throws is not handled by the catch below.
        Pj1.UpdateRequestWww();

        try{
            // The first initialized frame adjusts the orthographic size once, through the static
            // flag.
            if (_orthographicSizeAdjusted == false) {
                AdjustOrthographicSize();
                _orthographicSizeAdjusted = true;
            } // if.
    
            int animationTimeSec = (int)Time.time;
            if (animationTimeSec != _animationTimeSec) {
                _animationTimeSec = animationTimeSec;
                Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.AnimationTimeSecPass);
            }
    
            long unixTimeSec = Util.GetUnixTimestampUtcNow();
            if (unixTimeSec != _unixTimeSec) {
                _unixTimeSec = unixTimeSec;
                Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.UnixTimeSecPass);
            }
    
			// Time callbacks tick first. While a full cinema is active it gets the whole frame,
			// and Update returns before the stage and everything after it.
			TimeCbMgr.Update();
			if( Pj1._fullCinemaMgr.IsActive() ) {
				Pj1._fullCinemaMgr.Update();
				return;
			}
            // The stage updates before the loading check, so it keeps ticking while the loading
            // window runs and ends the frame.
            if (_stageMgr != null) _stageMgr.Update();
    
            if (Pj1._loadingWindow.IsActive()) {
                Pj1._loadingWindow.Update();
                return;
            }

			// Only the manual test mode restarts a battle in place: the finished result is fed back
			// with the test start node, and a new battle is started only when HtCore returns 1;
			// any other value clears the battle player. A replay plays on to its result.
			if (_runType != RunType.Online && Pj1._battlePlayer != null && Pj1._battlePlayer.IsActiveBattleSeq( )) { // 전투 데모 테스트 시에만 문제 발생시킬 수 있는 로직.
 				if( Pj1._battlePlayer._isBtManualPossible && (Pj1._battlePlayer._curState.GetStateType() == BtBaseState.Type.BattleEndProtocolState || Pj1._battlePlayer._curState.GetStateType() == BtBaseState.Type.Finale || Pj1._battlePlayer._curState.GetStateType() == BtBaseState.Type.Result || Pj1._battlePlayer.IsEnd()) ) {
					XmlNode battleResultDoc = Pj1._battlePlayer.GetBattleResultDoc();
 					Pj1._battlePlayer.DeactivateBattleSeq( );

					XmlDocument testDoc = new XmlDocument( );
					testDoc.Load("BattleTest/ManualPlay.xml");
					XmlNode battleStartDoc = testDoc.SelectSingleNode("./res/node_battle_start");
 					
					var battleStartStrBuilder = new System.Text.StringBuilder(battleStartDoc.OuterXml);
					var battleResultStrBuilder = new System.Text.StringBuilder(battleResultDoc.OuterXml);
 					// Both XML fragments are passed to HtCore as StringBuilders built from their
 					// OuterXml. The result is also printed.
 					int isNextBattleAvailabe = HtCore.IsNextBattleAvailable(battleStartStrBuilder, battleResultStrBuilder);
 					Util.Print(string.Format("isNextBattleAvailabe {0}", isNextBattleAvailabe));
 
 					if( isNextBattleAvailabe == 1 ) { // 마지막 승리 시에만 결과 화면이 넘어갈 수 있음.
 						bool isResurrect = Pj1._battlePlayer.ActivateBattleSeq_ForManualBattle(battleStartDoc, battleResultDoc);
 					}
 					else {
 						// Dropping the battle player ends this loop on later frames, because the
 						// condition above needs it to be non-null.
 						Pj1._battlePlayer = null;
 					}
 
 				}
 				else {
 					// Any other state, or a battle where manual play is not possible, just ticks
 					// the battle.
 					Pj1._battlePlayer.Update();
 				}
			} // if.
    
			// The remaining subsystems tick in this order on every frame that reaches here. The
			// tutorial manager and the tool cinema may be null and are checked.
			Pj1._optionPopupPage.Update();

			Pj1._soundMgr.Update();

			Pj1._btTriggerMgr.Update();

            Pj1._battleFxMgr.Update();

            Pj1._dailyQuestMgr.Update();

			if( Pj1._tutorialMgr != null ) {
				Pj1._tutorialMgr.Update();
			}
            Pj1._tutorialTipViewUi.Update();

            if (Pj1._toolCinema != null) Pj1._toolCinema.Update();

            CommonUi.Update();
        }
        catch (System.Exception exception) {
            // Only the first exception is handled. A popup is shown on PC or DEV builds, then the
            // exception is sent as a report. The first exception ever tries to move to intro. If a
            // stage rules that out, or if Util._exceptionFlag is already set from an earlier one,
            // the exit popup is shown instead.
            if (_errorReport == false) {
                _errorReport = true;

                if (BuildConfig._platform == BuildConfig.Platform.PC || BuildConfig._config == BuildConfig.Config.DEV) {
                    CommonUi.SetDevExceptionPopup(exception);
                }

                ErrorReport.SendErrorReportBugSnap(exception);

                if (Util._exceptionFlag == false)
                {
                    Util._exceptionFlag = true;
                    // PopupMsg_MoveToIntro returns false when the current stage is Intro or None.
                    // The player then gets the exit popup.
                    if (PopupMsg_MoveToIntro(605) == false)
                        PopupMsg_Exit(607);
                }
                else
                {
                    PopupMsg_Exit(607);
                }
            }
        }

		// Pressing the "g" key dumps memory info. Like the lines below, it is skipped on frames
		// that returned early inside the try.
		if (Input.GetKeyDown("g")) {
			DebugFileLog.DebugMemory( );
		}

        // These pages run outside the try on every completed frame, so their exceptions are not
        // caught here. Each one is null-checked because they may not exist yet.
        if (CommonUi._topUiOfCampPage != null) CommonUi._topUiOfCampPage.Update();
        if (Pj1._backBtnMgr != null) Pj1._backBtnMgr.Update();
        if (Pj1._eventIconPage != null) Pj1._eventIconPage.Update();
        if (Pj1._notificationPage != null) Pj1._notificationPage.Update();
        if (Pj1._popupPrizeAcquire != null) Pj1._popupPrizeAcquire.Update();
        VELSABEX.GoogleLogin.Update();
	}

    /// <summary>
    /// The stage runs its late update first. The battle player gets one only in the BattleTest
    /// modes while a battle sequence is active, and FX follows.
    /// </summary>
    void LateUpdate() {
		if( _stageMgr != null ) _stageMgr.LateUpdate();

		if( _runType == RunType.BattleTest_ManualPlay || _runType == RunType.BattleTest_SimResultPlay ) {
			if( Pj1._battlePlayer != null && Pj1._battlePlayer.IsActiveBattleSeq( ) ) {
				Pj1._battlePlayer.LateUpdate( );
			}
		}

        if (Pj1._fxMgr != null) Pj1._fxMgr.LateUpdate();

        // Restores the root scale captured by AdjustOrthographicSize whenever something else has
        // changed it.
        if (_rootTr != null && _screenRateValue != _rootTr.localScale) _rootTr.localScale = _screenRateValue;
	}

    /// <summary>
    /// Delivers an event first to the current stage, then to every registered handler through the
    /// snapshot. A SecureTypeReportOutput event additionally triggers its report handling after all
    /// handlers have run.
    /// </summary>
    public void OnGameEvent(Pj1.GameEvent gameEvent, object eventData = null) {

		if (gameEvent == Pj1.GameEvent.UnixTimeSecPass) {
			if ( _htCoreVersion == -1 ) {
				_htCoreVersion = HtCore.GetVersion( );
			}
		}


        if (_stageMgr != null && _stageMgr._curStage != null)
            _stageMgr._curStage.OnGameEvent(gameEvent, eventData);

        // Copies the handlers into the array before calling any of them, so handlers may change
        // the table during delivery.
        int handlerCnt = 0;
        foreach (GameEventHandler handler in _gameEventHandlerTable.Values) {
            Util.Assert(handlerCnt < kMaxHandlerCnt);

            _gameEventHandlerArray[handlerCnt++] = handler;
        }
        for (int i = 0; i < handlerCnt; i++) {
            _gameEventHandlerArray[i](gameEvent, eventData);
        }

		if( gameEvent == Pj1.GameEvent.SecureTypeReportOutput ) {
			SecureTypeMgr.HandleSecureTypeReportOutput( );
		}
    }

    /// <summary>
    /// Click entry point. Clicks are dropped while the waiting popup is shown, during a stage
    /// change, while a tutorial scene change is pending, and during tutorial button or wait
    /// commands. Otherwise the current stage gets the click, then every registered handler, then
    /// the touch sound. Exceptions are shown only on PC or DEV builds and are otherwise ignored.
    /// </summary>
    public void OnClick(GameObject uiObj) {
        try {
            Util.Print("OnClick " + uiObj);

            if (CommonUi._waitingPopup != null && CommonUi._waitingPopup.activeSelf == true)
                return;

			if( _stageMgr != null && _stageMgr.IsChange() == true ) return;			

			if (TutorialGlobalData._autoChangeEventScene != -1) return;

			// If the current tutorial command list contains any button-control or wait-next
			// command, the click is swallowed completely. Neither the stage nor the handlers
			// receive it.
			if( Pj1._tutorialMgr != null && Pj1._tutorialMgr.GetTutorialEventPlayer() != null ) {
				var list = Pj1._tutorialMgr.GetTutorialEventPlayer().GetCurCmdList();
				
				for( int i = 0; i < list.Count; ++i ) {
                    TutorialCmdButtonControl ctrl = list[i] as TutorialCmdButtonControl;
                    if (ctrl != null)
                        return;

                    TutorialCmdWaitNextCommand command = list[i] as TutorialCmdWaitNextCommand;
                    if (command != null)
                    {
                            return;
                    }
				}
			}

            // Calls the current stage without a null check of its own, unlike OnGameEvent.
            if (_stageMgr != null) _stageMgr._curStage.OnClick(uiObj);

            int handlerCnt = 0;
            // Takes the same snapshot as in OnGameEvent. On PC the extra check logs counts and the
            // handler target when an index goes out of range.
            foreach (UiBtnOnClickHandler handler in _uiBtnOnClickHandlerTable.Values) {
				Util.Assert(handlerCnt < kMaxHandlerCnt);
                if (handlerCnt > kMaxHandlerCnt || handlerCnt > _uiBtnOnClickHandlerTable.Values.Count || handlerCnt > _uiBtnOnClickHandlerArray.Length)
                {
                    if (BuildConfig._platform == BuildConfig.Platform.PC)
                    {
                        Debug.LogError("handlerCnt : " + handlerCnt);
                        Debug.LogError("_uiBtnOnClickHandlerTable Count : " + _uiBtnOnClickHandlerTable.Values.Count);

                        Debug.LogError("handler target : " + handler.Target);
                    }
                }
				_uiBtnOnClickHandlerArray[handlerCnt++] = handler;
			}

			// If the tutorial registered an emphasis effect under this object's name, the effect
			// is destroyed and its entry removed before the handlers run. It happens only once per
			// registration.
			if( Pj1._fxMgr != null && TutorialGlobalData._playEmphasisFx.ContainsKey( uiObj.name ) ) {
				int fxID = TutorialGlobalData._playEmphasisFx[uiObj.name];
				TutorialGlobalData._playEmphasisFx.Remove(uiObj.name);
				Pj1._fxMgr.DestroyFx( (Fx.FxID) fxID );
			}

            for (int i = 0; i < handlerCnt; i++) {
                _uiBtnOnClickHandlerArray[i](uiObj);
            }

            // 버튼 터치 사운드는 일괄 적용.
			string uiObjtName = uiObj.name;
			// The name check ignores case: "Bn_Close" lowercases to "bn_close" and plays the
			// sound, while "btn_close" does not.
			uiObjtName = uiObjtName.ToLower();
			if ( uiObjtName.StartsWith("bn_") )
			{
				Pj1._soundMgr.AddSound("sfx_ui_touch_ver1");
			}

        }
        catch (System.Exception exception) {
            if (BuildConfig._platform == BuildConfig.Platform.PC || BuildConfig._config == BuildConfig.Config.DEV) {
                CommonUi.SetDevExceptionPopup(exception);
            }
        }
    }

    /// <summary>
    /// Sends the request held in Pj1._phpName and Pj1._inputProtocol and waits for Util.RequestWww.
    /// It then reads the outcome from GameData._wwwError and _wwwText. A transport error or a
    /// "retry" result leads to a retry popup. A parsed reply is checked for status results and
    /// otherwise dispatched by its type.
    /// </summary>
    public IEnumerator RequestWww(bool showWaitingPopup) {
        _isRequestWWW = true;
        
        HtLog.Log(string.Format("protocol({0}) input.\n{1}", Pj1._phpName, Pj1._inputProtocol.OuterXml));
        yield return StartCoroutine(Util.RequestWww(Pj1._phpName, Pj1._inputProtocol, showWaitingPopup));

        try {
            bool isRetryProtocol = false;
            // Any non-empty transport error skips parsing and goes straight to the retry popup.
            if (GameData._wwwError.Length > 0) {
                isRetryProtocol = true;
            }
            else {
                Util.Print(GameData._wwwText);

                HtLog.Log(string.Format("protocol({0}) output.\n{1}", Pj1._phpName, GameData._wwwText));

                XmlDocument outputDoc = null;

                // 정상적인 Php 스트림.
                if (GameData._wwwText.StartsWith("<?xml")) {
                    outputDoc = new XmlDocument();
                    outputDoc.LoadXml(GameData._wwwText);
                }
                else {
                    // Text before the first "<?xml" is cut off and logged as a warning. For
                    // example, if the declaration starts at index 6, characters 0 to 5 are logged
                    // and the rest is parsed.
                    int xmlStreamStartIdx = GameData._wwwText.IndexOf("<?xml");
                    
                    // Php 출력 버퍼에 쓰레기가 껴있는 경우 FireFox 에서는 파서 오류가 나지만 IE는 가능한 것을 확인함. (Custom Error 등 출력 시) <br 가 껴있음.
                    // 웹서버 Config 수정을 통해서도 처리되지 않음을 확인하여, Client에서 처리하는 식으로 함.
                    // 예: Php 스크립트에 쓰레기 출력이되고, 정상적으로 Xml이 출력된 경우.
                    if (xmlStreamStartIdx >= 0) {
                        string xmlStream = GameData._wwwText.Substring(xmlStreamStartIdx);
                        outputDoc = new XmlDocument();
                        outputDoc.LoadXml(xmlStream);
                        Debug.LogWarning(string.Format("Php Output Trash Header (Php Name: {0})\n\n{1}", Pj1._phpName, GameData._wwwText.Substring(0, xmlStreamStartIdx)));
                    }
                    // 예: Xml 이 없는 페이지 결과.
                    else {
                        // A reply without any XML gets only a dev error popup. Nothing is
                        // dispatched and no retry is offered.
                        CommonUi.SetDevErrorPopup(string.Format("Php Output Invalid (None Xml) (Php Name: {0})\n\n{1}", Pj1._phpName, GameData._wwwText));
                    }
                }

                if (outputDoc != null) {
                    XmlNode resNode = outputDoc.DocumentElement;

                    // The root element must carry a "type" attribute. If it is missing,
                    // GetNamedItem returns null, reading Value throws, and the catch below handles
                    // it.
                    var resType = resNode.Attributes.GetNamedItem("type").Value;

                    if (resNode.SelectSingleNode("./debug_callstack") != null) {
                        Util.Print(string.Format("{0} Server debug_callstack.\n{1}", resType, resNode.SelectSingleNode("./debug_callstack").FirstChild.Value));
                    }

                    // Notice data is passed to the notification page for every reply that carries
                    // it, before the result is checked.
                    if (resNode.SelectSingleNode("notices") != null) {
                        Pj1._notificationPage.SetNoticeData(resNode.SelectSingleNode("notices"));
                    }

                    XmlNode resultNode = resNode["result"];

                    // The status results server_check, invalid_version, retry and not_available
                    // each stop dispatch. The first two show popups whose buttons quit the
                    // application, and retry flags the request for the retry popup.
                    if (resultNode != null && resultNode.FirstChild.Value == "server_check") {
                        CommonUi._basicMsgBox.Activate(ServerCheck, 611);
                    }
                    else if (resultNode != null && resultNode.FirstChild.Value == "invalid_version") {
                        CommonUi._basicMsgBox.Activate(VersionPopup, 700);
                    }
                    else if (resultNode != null && resultNode.FirstChild.Value == "retry") {
                        // NOTE: 클라이언트 잘못으로 ware 중복 호출이 일어나는 경우
                        isRetryProtocol = true;
                    }
                    else if (resultNode != null && resultNode.FirstChild.Value == "not_available") {
                        CommonUi._basicMsgBox.Activate(OnNotAvailablePurchase, 134);
                    }
                    else {
                        // The results token_failed, invalid and verify_fail suppress dispatch.
                        // token_failed returns to intro, or exits if that is ruled out. The other
                        // two are reported with the server call stack and also go to intro or
                        // exit, except for member_login_output, which gets no popup here.
                        bool isResultError = false;
                        if (resultNode != null) {
                            if (resultNode.FirstChild.Value == "token_failed" || resultNode.FirstChild.Value == "invalid" || resultNode.FirstChild.Value == "verify_fail") {
                                isResultError = true;

                                // token 오류난 경우.
                                if (resultNode.FirstChild.Value == "token_failed") {
                                    if (PopupMsg_MoveToIntro(604) == false)
                                        PopupMsg_Exit(607);
                                }
                                // NOTE : 검증 실패시의 처리
                                else {
                                    string log = Pj1._phpName + " : " + resultNode.FirstChild.Value;

                                    if (resNode.SelectSingleNode("./debug_callstack") != null)
                                        log = string.Format("{0} : {1}\n{2} Server debug_callstack.\n{3}", Pj1._phpName, resultNode.FirstChild.Value, resType, resNode.SelectSingleNode("./debug_callstack").FirstChild.Value);

                                    if (resType != "member_login_output") {
                                        ErrorReport.SendErrorReportBugSnap(log, true);

                                        if (PopupMsg_MoveToIntro(605) == false)
                                            PopupMsg_Exit(607);
                                    }
                                }
                            }
                        }

                        if (isResultError == false) {
                        // Routes the reply to its handler by type. Some types share a handler,
                        // such as node_battle_output and node_battle_start_output, or
                        // cooltime_reset and cooltime_reset_output. A few handlers also get this
                        // GameObject. Two types are accepted and ignored, and an unknown type only
                        // fails the assert.
                        switch (resType) {
                            case "member_login_output": Protocol.MemberLogin.ProcessOutput(gameObject, outputDoc); break;
                            case "member_signup_output": Protocol.MemberSignUp.ProcessOutput(gameObject, outputDoc); break;
                            case "member_platform_change_output": Protocol.MemberPlatformChange.ProcessOutput(outputDoc); break;
                            case "symbol_select_output": Protocol.SymbolSelect.ProcessOutput(gameObject, outputDoc); break;
                            case "username_register_output": Protocol.UsernameRegister.ProcessOutput(gameObject, outputDoc); break;
                            case "camp_initialize_output": Protocol.CampInitialize.ProcessOutput(outputDoc); break;
                            case "purchase_check_output": Protocol.PurchaseCheck.ProcessOutput(outputDoc); break;
                            case "tutorial_info_output": Protocol.TutorialInfo.ProcessOutput(outputDoc); break;
                            case "quest_info_output": Protocol.QuestInfo.ProcessOutput(outputDoc); break;
                            case "quest_thessia_accept_output": Protocol.QuestThessiaAccept.ProcessOutput(outputDoc); break;
                            case "quest_thessia_giveup_output": Protocol.QuestThessiaGiveUp.ProcessOutput(outputDoc); break;
                            case "quest_thessia_prize_output": Protocol.QuestThessiaPrize.ProcessOutput(outputDoc); break;
                            case "quest_npc_accept_output": Protocol.QuestNpcAccept.ProcessOutput(outputDoc); break;
                            case "quest_npc_giveup_output": Protocol.QuestNpcGiveUp.ProcessOutput(outputDoc); break;
                            case "quest_npc_prize_output": Protocol.QuestNpcPrize.ProcessOutput(outputDoc); break;
                            case "quest_reset_output": Protocol.QuestReset.ProcessOutput(outputDoc); break;
                            case "hero_update_output": Protocol.HeroUpdate.ProcessOutput(outputDoc); break;
                            case "hero_equip_output": Protocol.HeroEquip.ProcessOutput(outputDoc); break;
                            case "hero_unequip_output": Protocol.HeroUnequip.ProcessOutput(outputDoc); break;
                            case "hero_rearrange_output": Protocol.HeroRearrange.ProcessOutput(outputDoc); break;
                            case "item_list_output": Protocol.ItemList.ProcessOutput(outputDoc); break;
                            case "item_sell_output": Protocol.ItemSell.ProcessOutput(outputDoc); break;
                            case "item_upgrade_output": Protocol.ItemUpgrade.ProcessOutput(outputDoc); break;
							case "card_sell_output": Protocol.CardSell.ProcessOutput( outputDoc ); break;
							case "item_melt_output": Protocol.ItemMelt.ProcessOutput( outputDoc ); break;
							case "item_polish_output": Protocol.ItemPolish.ProcessOutput( outputDoc ); break;
                            case "marker_buy_output": Protocol.MarkerBuy.ProcessOutput(outputDoc); break;
                            case "food_buy_output": Protocol.FoodBuy.ProcessOutput(outputDoc); break;
                            case "silver_buy_output": Protocol.SilverBuy.ProcessOutput(outputDoc); break;
                            case "gold_buy_step1_output": Protocol.GoldBuyStep.ProcessOutput_Step1(outputDoc); break;
                            case "gold_buy_step2_output": Protocol.GoldBuyStep.ProcessOutput_Step2(outputDoc); break;
							case "gold_buy_step3_output": Protocol.GoldBuyStep.ProcessOutput_Step3(outputDoc); break;
							case "scoch_stone_buy_output": Protocol.ScochStoneBuy.ProcessOutput( outputDoc ); break;
							case "card_buy_output": Protocol.CardBuy.ProcessOutput( outputDoc ); break;
							case "marker_active_output": Protocol.MarkerActive.ProcessOutput( outputDoc ); break;
							case "item_stock_output": Protocol.StockBuy.ProcessOutput( outputDoc ); break;
                            case "friend_list_output": Protocol.FriendList.ProcessOutput(outputDoc); break;
                            case "friend_break_output": Protocol.FriendBreak.ProcessOutput(outputDoc); break;
                            case "friend_find_output": Protocol.FriendFind.ProcessOutput(outputDoc); break;
                            case "friend_team_output": Protocol.FriendTeam.ProcessOutput(outputDoc); break;
							case "friend_point_give_output": Protocol.FriendPointGive.ProcessOutput( outputDoc ); break;
							case "friend_point_take_output": Protocol.FriendPointTake.ProcessOutput( outputDoc ); break;
							case "friend_request_list_output": Protocol.FriendRequestList.ProcessOutput( outputDoc ); break;
							case "friend_recommend_list_output": Protocol.FriendRecommendList.ProcessOutput( outputDoc ); break;
							case "friend_request_output": Protocol.FriendRequest.ProcessOutput( outputDoc ); break;
							case "friend_deny_output": Protocol.FriendDeny.ProcessOutput( outputDoc ); break;
							case "friend_accept_output": Protocol.FriendAccept.ProcessOutput( outputDoc ); break;
							case "dummy_output": Protocol.FriendPointGive.ProcessOutput( outputDoc ); break;
							case "pvp_info_output": Protocol.PvpInfo.ProcessOutput( outputDoc ); break;
							case "pvp_matchfind_output": Protocol.PvpMatchfind.ProcessOutput( outputDoc ); break;
							case "pvp_battle_output": Protocol.PvpBattle.ProcessOutput( outputDoc ); break;
							case "pvp_life_restore_output": Protocol.PvpLifeRestore.ProcessOutput( outputDoc ); break;
							case "pvp_giveup_output": Protocol.PvpGiveup.ProcessOutput( outputDoc ); break;
							case "pvp_prize_output": Protocol.PvpPrize.ProcessOutput( outputDoc ); break;
							case "pvp_records_output": Protocol.PvpRecords.ProcessOutput( outputDoc ); break;
							case "pvp_review_output": Protocol.PvpReview.ProcessOutput( outputDoc ); break;
							case "team_info_output": Protocol.PvpTeamInfo.ProcessOutput( outputDoc ); break;
							case "pvp_ranking_list_output": Protocol.PvpRankProtocol.ProcessOutput( outputDoc ); break;
							case "pvp_this_week_prize_list_output": Protocol.PvpThisWeekReward.ProcessOutput( outputDoc ); break;
							case "pvp_last_week_prize_output": Protocol.PvpLastWeekReward.ProcessOutput( outputDoc ); break;
							case "pvp_battle_target_list_output": Protocol.PvpTargetList.ProcessOutput( outputDoc ); break;
							case "pvp_battle_start_output": Protocol.PvpBattleStart.ProcessOutput( outputDoc ); break;
							case "pvp_battle_prize_list_output": Protocol.PvpBattlePrizeList.ProcessOutput( outputDoc); break;
							case "pvp_battle_prize_output": Protocol.PvpBattlePrize.ProcessOutput( outputDoc ); break;
							case "pvp_today_reset_output": Protocol.PvpRetry.ProcessOutput( outputDoc ); break;
							case "pvp_battle_records_output": Protocol.PvpRecord.ProcessOutput( outputDoc ); break;
							case "pvp_battle_review_output": Protocol.PvpReplay.ProcessOutput( outputDoc ); break;
							case "pvp_last_season_prize_output": Protocol.PvpLastSeasonPrize.ProcessOutput( outputDoc ); break;
							case "pvp_battle_end_output": Protocol.PvpBattleEnd.ProcessOutput( outputDoc ); break;
							case "pvp_friend_info_output": Protocol.PvpFriendInfo.ProcessOutput( outputDoc ); break;
							case "heropic_consume_output": Protocol.HeropicConsume.ProcessOutput( outputDoc ); break;
							case "heropic2_buy_output": Protocol.ShopHeroPic.ProcessOutput( outputDoc ); break;
							case "heropic_list_output": Protocol.HeroPicList.ProcessOutput( outputDoc ); break;
							case "hero_basic_info_output": Protocol.HeroBasicInfo.ProcessOutput( outputDoc ); break;
							case "herobook_info_output": Protocol.HeroBookInfo.ProcessOutput( outputDoc );	break;
							case "herobook_page_prize_output": Protocol.HeroBookPrize.ProcessOutput( outputDoc ); break;
							case "heropic2_use_output": Protocol.HeroPicUse.ProcessOutput( outputDoc ); break;
							case "heropic2_consume_output": Protocol.HeroPicConsume.ProcessOutput( outputDoc ); break;
                            case "item_store_output": Protocol.ItemStore.ProcessOutput(outputDoc); break;
                            case "item_buy_output": Protocol.ItemBuy.ProcessOutput(outputDoc); break;
                            case "lostitem_list_output": Protocol.LostItemList.ProcessOutput(outputDoc); break;
                            case "lostitem_buy_output": Protocol.LostItemBuy.ProcessOutput(outputDoc); break;
                            case "item_gamble_list_output": Protocol.ItemGambleList.ProcessOutput(outputDoc); break;
                            case "item_gamble_output": Protocol.ItemGamble.ProcessOutput(outputDoc); break;
                            case "card_gamble_output": Protocol.CardGamble.ProcessOutput(outputDoc); break;
							case "dispatch_list_output": Protocol.DispatchList.ProcessOutput( outputDoc ); break;
							case "dispatch_start_output": Protocol.DispatchStart.ProcessOutput( outputDoc ); break;
							case "dispatch_reduce_time_output": Protocol.DispatchReduceTime.ProcessOutput( outputDoc ); break;
							case "dispatch_giveup_output": Protocol.DispatchGiveup.ProcessOutput( outputDoc ); break;
							case "dispatch_complete_output": Protocol.DispatchComplete.ProcessOutput( outputDoc ); break;
							case "chapter_list_output": Protocol.ChapterList.ProcessOutput( outputDoc ); break;
							case "map_initialize_output": Protocol.MapInitialize.ProcessOutput( outputDoc ); break;
							case "dailydungeon_info_output": Protocol.DailyDungeonInfo.ProcessOutput( outputDoc ); break;
							case "dailydungeon_start_output": Protocol.DailyDungeonStart.ProcessOutput( outputDoc ); break;
							case "dailydungeon_cherry_acquire_output": Protocol.DailyDungeonCherryAcquire.ProcessOutput( outputDoc ); break;
							case "dailydungeon_battle_start_output": Protocol.DailyDungeonBattleStart.ProcessOutput( outputDoc ); break;
							case "dailydungeon_battle_end_output": Protocol.DailyDungeonBattleEnd.ProcessOutput( outputDoc ); break;
							case "dailydungeon_battle_retry_output": Protocol.DailyDungeonBattleRetry.ProcessOutput( outputDoc ); break;
							case "dailydungeon_card_use_output": Protocol.DailyDungeonCardUse.ProcessOutput( outputDoc ); break;
							case "dailydungeon_card_acquire_output": Protocol.DailyDungeonCardAcquire.ProcessOutput( outputDoc ); break;
							case "dailydungeon_gargoyle_output": Protocol.DailyDungeonGargoyle.ProcessOutput( outputDoc ); break;
							case "dailydungeon_exp_output": Protocol.DailyDungeonExp.ProcessOutput( outputDoc ); break;
							case "dailydungeon_end_output": Protocol.DailyDungeonEnd.ProcessOutput( outputDoc ); break;
							case "dailydungeon_revive_output": Protocol.DailyDungeonRevive.ProcessOutput( outputDoc ); break;
							case "node_battle_output": Protocol.NodeBattleStart.ProcessOutput( outputDoc ); break;
							case "node_battle_start_output": Protocol.NodeBattleStart.ProcessOutput( outputDoc ); break;
							case "node_battle_end_output": Protocol.NodeBattleEnd.ProcessOutput( outputDoc ); break;
							case "node_revive_output": Protocol.NodeRevive.ProcessOutput( outputDoc ); break;
							case "node_battle_retry_output": Protocol.NodeBattleRetry.ProcessOutput( outputDoc ); break;
							case "node_exp_output": Protocol.NodeExp.ProcessOutput( outputDoc ); break;
							case "card_use_output": Protocol.CardUse.ProcessOutput( outputDoc ); break;
							case "card_acquire_output": Protocol.CardAcquire.ProcessOutput( outputDoc ); break;
							case "node_thief_output": Protocol.NodeThief.ProcessOutput( outputDoc ); break;
							case "map_clear_output": Protocol.MapClear.ProcessOutput( outputDoc ); break;
							case "map_clear_prize_output": Protocol.MapClearPrize.ProcessOutput( outputDoc ); break;
							case "team_add_output": Protocol.TeamAdd.ProcessOutput( outputDoc ); break;
							case "team_edit_output": Protocol.TeamEdit.ProcessOutput( outputDoc ); break;
							case "cooltime_reset": Protocol.CooltimeReset.ProcessOutput( outputDoc ); break;
							case "cooltime_reset_output": Protocol.CooltimeReset.ProcessOutput( outputDoc ); break;
							case "hero_develop_exp_output": Protocol.HeroDevelopExp.ProcessOutput( outputDoc ); break;
							case "hero_delete_output": Protocol.HeroDelete.ProcessOutput( outputDoc ); break;
							case "heropic2_sell_output": Protocol.HeropicSell.ProcessOutput( outputDoc ); break;
							case "raid_info_output": Protocol.RaidInfoProtocol.ProcessOutput( outputDoc ); break;
							case "raid_friend_list_output": Protocol.RaidFriendList.ProcessOutput( outputDoc ); break;
							case "raid_friend_recommend_list_output": Protocol.RaidMerceneryList.ProcessOutput( outputDoc ); break;
							case "raid_battle_start_output": Protocol.RaidBattleStart.ProcessOutput( outputDoc ); break;
							case "raid_battle_end_output": Protocol.RaidBattleEnd.ProcessOutput( outputDoc ); break;
							case "message_list_output": Protocol.MessageList.ProcessOutput( outputDoc ); break;
							case "message_acquire_output": Protocol.MessageAcquire.ProcessOutput( outputDoc ); break;
							case "expedition_info_output": Protocol.ExpeditionInfo.ProcessOutput( outputDoc ); break;
							case "expedition_start_output": Protocol.ExpeditionStart.ProcessOutput( outputDoc ); break;
							case "expedition_end_output": Protocol.ExpeditionEnd.ProcessOutput( outputDoc ); break;
							case "expedition_prize_acquire_output": Protocol.ExpeditionPrizeAcquire.ProcessOutput( outputDoc ); break;
							case "expedition_battle_start_output": Protocol.ExpeditionBattleStart.ProcessOutput( outputDoc ); break;
							case "expedition_battle_end_output": Protocol.ExpeditionBattleEnd.ProcessOutput( outputDoc ); break;
							case "event_attendance_check_output": Protocol.AttendanceCheck.ProcessOutput( outputDoc ); break;
							case "daily_gold_buy_step1_output": Protocol.DailyGoldBuyStep.ProcessOutput_Step1( outputDoc ); break;
							case "daily_gold_buy_step2_output": Protocol.DailyGoldBuyStep.ProcessOutput_Step2( outputDoc ); break;
							case "daily_gold_buy_step3_output": Protocol.DailyGoldBuyStep.ProcessOutput_Step3( outputDoc ); break;
							case "daily_gold_acquire_output": Protocol.GoldSupplyAcquire.ProcessOutput( outputDoc ); break;
							case "limited_sale_buy_step1_output": Protocol.LimitedSaleBuyStep.ProcessOutput_Step1( outputDoc ); break;
							case "limited_sale_buy_step2_output": Protocol.LimitedSaleBuyStep.ProcessOutput_Step2( outputDoc ); break;
							case "limited_sale_buy_step3_output": Protocol.LimitedSaleBuyStep.ProcessOutput_Step3( outputDoc ); break;
							case "event_bonus_info_output": Protocol.EventInfo.ProcessOutput( outputDoc ); break;
							case "event_prize_acquire_output": Protocol.EventPrizeAcquire.ProcessOutput( outputDoc ); break;
							case "external_friend_invite_output": Protocol.ExternalFriendInvite.ProcessOutput( outputDoc ); break;
							case "server_time_info_output": Protocol.ServerTimeInfo.ProcessOutput( outputDoc ); break;
							case "event_notice_info_output": Protocol.EventNoticeInfo.ProcessOutput( outputDoc ); break;
							case "map_info_output": Protocol.MapInfo.ProcessOutput( outputDoc ); break;
							case "coupon_use_output": Protocol.CouponUse.ProcessOutput( outputDoc ); break;
							case "episode_setting_output": Protocol.EpisodeSettingProtocol.ProcessOutput( outputDoc ); break;
							case "secure_type_report_output": Protocol.SecureTypeReport.ProcessOutput( outputDoc ); break;
							case "client_step_report_output": break;
							case "map_fail_output": break;
                            // Common Fallback. 진단.
                            default:
							Util.Assert( false, string.Format( "{0}. Not Handled Protocol output.", resType ) );
							break;
                        }

                        // Runs for every non-error reply, including the ignored types and any
                        // unknown type.
                        Pj1._dailyQuestMgr.SuccessQuest(resType, outputDoc);
                        }
                    }
                }
            }

            // Checked after parsing, so both a transport error and a "retry" result reach the same
            // popup.
            if (isRetryProtocol) {
                CommonUi._basicMsgBox.Activate(RetryRequestWww, 601);
                _isRequestError = true;
            }
        }
        catch (System.Exception exception) {
            if (BuildConfig._platform == BuildConfig.Platform.PC || BuildConfig._config == BuildConfig.Config.DEV) {
                CommonUi.SetDevExceptionPopup(exception);
            }
        }

        _isRequestWWW = false;
    }

    /// <summary>
    /// Returns false and changes nothing when the current stage is Intro or None. Otherwise it
    /// tears down the tutorial, sets the logout state, clears the cached vid and shows the popup,
    /// whose button moves to intro. It returns true even when there is no stage manager or current
    /// stage.
    /// </summary>
    public bool PopupMsg_MoveToIntro(int popupMsgIndex) {
        if (_stageMgr != null && _stageMgr._curStage != null)
        {
            if (_stageMgr._curStage.GetStageType() == BaseStage.Type.Intro || _stageMgr._curStage.GetStageType() == BaseStage.Type.None)
                return false;
        }

        if (Pj1._tutorialMgr != null) {
                Pj1._tutorialMgr.Uninit();
                Pj1._tutorialMgr = null;
        }

        HtHiveMgr.SetState(HtHiveMgr.State.Title_LogoutState);
        Pj1._htHiveData._vid = null;

        CommonUi._basicMsgBox.Activate(Error_MoveToIntro, popupMsgIndex);
        return true;
    }
	
    public void PopupMsg_Exit(int popupMsgIndex) {
        CommonUi._basicMsgBox.Activate(Error_Exit, popupMsgIndex);
    }
	
	/// <summary>
	/// Re-arms the exception latch before leaving, so an exception after the move can be reported
	/// again.
	/// </summary>
	public void Error_MoveToIntro(BasicMsgBox.Button button, object customData01, object customData02) {
		_errorReport = false;
		Util.MoveToIntro();
	}

	public void Error_Exit(BasicMsgBox.Button button, object customData01, object customData02) {
		Util.ApplicationQuit();
	}

    /// <summary>
    /// Copies the last request out of Pj1 and clears the globals, then sends the same request again
    /// with the waiting popup shown.
    /// </summary>
    public void RetryRequestWww(BasicMsgBox.Button button, object customData01, object customData02) {
        _isRequestError = false; 
        _isRequestWWW = true;
        string phpName = Pj1._phpName;
        XmlDocument inputProtocol = Pj1._inputProtocol;
        Pj1._phpName = string.Empty;
        Pj1._inputProtocol = null;
        Pj1.RequestWww(phpName, inputProtocol, true);
    }

	/// <summary>
	/// Opens the market address and quits, so the user can update from the store.
	/// </summary>
	public void VersionPopup(BasicMsgBox.Button button, object customData01, object customData02) {
		Application.OpenURL(ServerIP._androidMarketAddress);
		Util.ApplicationQuit();
	}
	
    public void ServerCheck(BasicMsgBox.Button button, object customData01, object customData02)
    {
        Util.ApplicationQuit();
    }

    /// <summary>
    /// Button01 closes the box with no action and Button02 opens the inquiry page. Any other button
    /// does nothing.
    /// </summary>
    private void OnNotAvailablePurchase(BasicMsgBox.Button btn, object data1, object data2) {
        // if we pressed OK do nothing
        if (btn == BasicMsgBox.Button.Button01) {
        }

        // inquiry
        else if (btn == BasicMsgBox.Button.Button02) {
            HtHive.SnsShow(HtHive.SnsShowType.inquiry_inquire);
        }
    }

    /// <summary>
    /// Only valid while the current stage is the intro; any other stage fails the assert. It does
    /// nothing when there is no stage manager.
    /// </summary>
    public void SetPage(IntroStage.Page page) {
        if (_stageMgr != null) {
            if (_stageMgr._curStage.GetStageType() == BaseStage.Type.Intro) {
                var introStage = _stageMgr._curStage as IntroStage;
                introStage.SetPage(page);
            }
            else {
                Util.Assert(false);
            }
        }
    }

    /// <summary>
    /// When personCode is false, heroCode is first converted to a person code. When it is true,
    /// heroCode is used as a person code as it is.
    /// </summary>
    public GameObject PopHeroModel(GameObject parent, string heroCode, bool keepLocalPos = false, bool keepLocalRot = false, bool keepLocalScale = false, bool personCode = false) {
        string heroPersonCode = heroCode;
        if (!personCode) {
            heroPersonCode = Util.GetHeroPersonCode(heroCode).ToString();
        }
        return PopHeroModelFromHeroPersonCode(parent, heroPersonCode, keepLocalPos, keepLocalRot, keepLocalScale);
    }

    public GameObject PopHeroModelFromHeroPersonCode(GameObject parent, string heroPersonCode, bool keepLocalPos = false, bool keepLocalRot = false, bool keepLocalScale = false) {
        string prefabPath = "Hero/Hero_" + Util.GetThreeFiguresNoStr(heroPersonCode);

        var go = _heroModelPool.Pop(parent, prefabPath, keepLocalPos, keepLocalRot, keepLocalScale);
        if (go == null) {
            heroPersonCode = "509"; // NOTE : 비어있는 경우 대신 나오는 캐릭터 - 도깨비
            prefabPath = "Hero/Hero_" + Util.GetThreeFiguresNoStr(heroPersonCode);
            go = _heroModelPool.Pop(parent, prefabPath, keepLocalPos, keepLocalRot, keepLocalScale);
        }
        Util.Assert(go != null);

        SkeletonAnimation animation = go.transform.GetComponent<SkeletonAnimation>();

        animation.skeleton.a = 1;
        animation.skeleton.r = 1;
        animation.skeleton.g = 1;
        animation.skeleton.b = 1;

        animation.state.SetAnimation(0, "Idle", true);
        return go;
    }

    public void PopHeroModelResourceUnload(string heroCode) {
        PopHeroModelFromHeroPersonCodeResourceUnload(Util.GetHeroPersonCode(heroCode).ToString());
    }

    /// <summary>
    /// Builds the same prefab path as PopHeroModelFromHeroPersonCode, so the pool unloads the
    /// resource for that person code.
    /// </summary>
    public void PopHeroModelFromHeroPersonCodeResourceUnload(string heroPersonCode) {
        string prefabPath = "Hero/Hero_" + Util.GetThreeFiguresNoStr(heroPersonCode);
        _heroModelPool.UnloadResoruce(prefabPath);
    }

    /// <summary>
    /// Returns a popped model to the pool for reuse.
    /// </summary>
    public void GiveBackHeroModel(GameObject go) {
        _heroModelPool.GiveBack(go);
    }

    /// <summary>
    /// Reports whether a click handler is registered under this key.
    /// </summary>
    public bool IsResKey(object key) {
        return _uiBtnOnClickHandlerTable.ContainsKey(key);
    }

	/// <summary>
	/// The first handler registered under a key wins. A later registration with the same key is
	/// silently ignored.
	/// </summary>
	public void RegisterUiBtnOnClickHandler(object key, UiBtnOnClickHandler handler) {
		if (!_uiBtnOnClickHandlerTable.ContainsKey(key)) _uiBtnOnClickHandlerTable[key] = handler;
	}

	/// <summary>
	/// Removing an absent key does nothing. A handler removed during a click is still called for
	/// that click from the snapshot.
	/// </summary>
	public void UnregisterUiBtnOnClickHandler(object key) {
		_uiBtnOnClickHandlerTable.Remove(key);
	}

	/// <summary>
	/// Unlike click handlers, registering the same key twice throws, because Dictionary.Add rejects
	/// duplicate keys.
	/// </summary>
	public void RegisterGameEventHandler(object key, GameEventHandler handler) {
		_gameEventHandlerTable.Add(key, handler);
	}

	public void UnregisterGameEventHandler(object key) {
		_gameEventHandlerTable.Remove(key);
	}
    
    /// <summary>
    /// Tool cinema playback owns its own bubble manager. Without it, the dungeon's cinema player is
    /// used, so Pj1._dungeon must exist in that case.
    /// </summary>
    public IEnumerator StartCinemaBubbleSpeech(List<string> bubbleSpeechNode) {
       
       if( Pj1._toolCinema != null ) {
            /* 영상 툴에서 사용 되는 대화창 시퀀스 작동. */
			yield return StartCoroutine(Pj1._toolCinema._bubbleMgr.Speech(bubbleSpeechNode)); /* 툴로 작동될 때는 GameMgr.Instance 대신 Pj1._toolCinema로 참조 해줘야한다 */
		}
		else {
            /* 영상 툴이 아닌 실제 게임 플레이 에서 사용되는 대화창 시퀀스 작동.*/
			yield return StartCoroutine(Pj1._dungeon._cinemaPlayer._bubbleMgr.Speech(bubbleSpeechNode)); /* 원래 방식으로 GameMgr.Instance를 사용하는 방식 */
		}
	}

	/// <summary>
	/// Waits until the tutorial bubble speech ends. It needs an active tutorial manager and event
	/// player.
	/// </summary>
	public IEnumerator StartTutorialBubbleSpeech(List<string> bubbleSpeechNode) {
        yield return StartCoroutine(Pj1._tutorialMgr.GetTutorialEventPlayer().GetBubbleMgr().Speech(bubbleSpeechNode));
	}

	public IEnumerator StartCreateItem(CommonItem.SendItemData data) {
        yield return StartCoroutine(CommonItem.CreatedItem(data));
	}

    /// <summary>
    /// Waits for the loading window's function if one is set. Otherwise it ends at once.
    /// </summary>
    public IEnumerator StartLoading() {
        if (Pj1._loadingWindow._loadingWindowFunc != null) {
            yield return StartCoroutine(Pj1._loadingWindow._loadingWindowFunc());
        }
    }

    /// <summary>
    /// Maps each key to its ordered callback list, with loopIndex holding the position to play
    /// next. Adding a new key sets its index to 0, and clearing a key removes both entries, so the
    /// two tables hold the same keys.
    /// </summary>
    private Dictionary<string, List<FxCallBack>> callBackList = new Dictionary<string, List<FxCallBack>>();
    private Dictionary<string, int> loopIndex = new Dictionary<string, int>();

    /// <summary>
    /// Appending to an existing key leaves its play position unchanged. A new key starts at 0.
    /// </summary>
    public void FxCallbackAdd(string key, FxCallBack fxCallback)
    {
        if (callBackList.ContainsKey(key))
        {
            callBackList[key].Add(fxCallback);
            return;
        }

        List<FxCallBack> cbList = new List<FxCallBack>();
        cbList.Add(fxCallback);
        callBackList.Add(key, cbList);
        loopIndex[key] = 0;
    }

    /// <summary>
    /// Replacing an existing key keeps its play position. For example, a key at index 3 replaced
    /// with a list of two entries stops at once on the next play, because 3 is not less than 2.
    /// </summary>
    public void FxCallbackAdd(string key, List<FxCallBack> fxCallback)
    {
        if (!callBackList.ContainsKey(key))
        {
            callBackList.Add(key, fxCallback);
            loopIndex[key] = 0;
        }
        else
        {
            callBackList[key] = fxCallback;
        }
    }

    /// <summary>
    /// Returns the list stored in the table, so changes made by the caller affect playback. Returns
    /// null for an unknown key.
    /// </summary>
    public List<FxCallBack> GetFxCallBack(string key)
    {
        if (callBackList.ContainsKey(key))
        {
            return callBackList[key];
        }

        return null;
    }

    public void FxCallbackClear()
    {
        callBackList.Clear();
        loopIndex.Clear();
    }

    /// <summary>
    /// With isSkip, the key's last callback fires immediately, so its end effect still happens. The
    /// key is then dropped from both tables, and any running playback for it stops at its next
    /// check.
    /// </summary>
    public void FxCallbackClear(string key, bool isSkip = false)
    {
        if (callBackList.ContainsKey(key))
        {
            if (BuildConfig._config == BuildConfig.Config.DEV) Util.Print(string.Format("FxCallbackClear key:{0}", key));

            if (isSkip)
            {
                callBackList[key][callBackList[key].Count - 1].EventCallBack();
            }
            StopCoroutine("key");
            callBackList.Remove(key);
            loopIndex.Remove(key);
        }
    }

    /// <summary>
    /// Number of keys with callback lists, not the number of callbacks.
    /// </summary>
    public int CallbackCount
    {
        get { return callBackList.Count; }
    }

    /// <summary>
    /// A null list plays whatever is already stored under the key. The assert fires only when no
    /// key exists at all. An unknown key with other keys present just ends quietly in
    /// PlayFxCallback.
    /// </summary>
    public void FxCallbackPlay(string key, List<FxCallBack> fxCallback)
    {
        if (fxCallback != null)
        {
            FxCallbackAdd(key, fxCallback); 
        }

        if (callBackList.Count == 0)
        {
            Util.Assert(false);
            return;
        }

        StartCoroutine(PlayFxCallback(key));
    }

	/// <summary>
	/// Plays one callback per step and recurses for the next one. For example, with A (delay 0.5,
	/// length 1) and B (delay 0): it waits 0.5, calls A, waits 1, moves to index 1, waits 0, calls
	/// B, and since B is last, clears the key. The key is checked again after each wait because
	/// FxCallbackClear may remove it meanwhile.
	/// </summary>
	private System.Collections.IEnumerator PlayFxCallback(string key)
    {
        Util.Print(string.Format("PlayFxCallback key:{0}", key));

        if (!loopIndex.ContainsKey(key))
            yield break;

        int index = loopIndex[key];
        if (index >= callBackList[key].Count)
            yield break;

        float startDelay = callBackList[key][index].startDelay;
        yield return new WaitForSeconds(startDelay);

        if (!callBackList.ContainsKey(key))
            yield break;

        // If the list shrank during the start delay, the last remaining entry is used instead.
        if (index >= callBackList[key].Count)
            index = callBackList[key].Count - 1;

        float length = callBackList[key][index].length;
        callBackList[key][index].EventCallBack();

        if (!loopIndex.ContainsKey(key))
            yield break;

        if (index == callBackList[key].Count - 1)
        {
            FxCallbackClear(key);
            yield break;
        }

        yield return new WaitForSeconds(length);

        index++;
        loopIndex[key] = index;

        if (!callBackList.ContainsKey(key))
            yield break;

        if (index >= callBackList[key].Count)
            yield break;

        yield return StartCoroutine(PlayFxCallback(key));
	}

    /// <summary>
    /// Walks the entries in order through the enumerator. For each one it waits the start delay,
    /// calls it, then waits its length, and it ends once MoveNext fails. There are no key checks,
    /// so a clear does not stop it.
    /// </summary>
    private System.Collections.IEnumerator PlayFxCallback(System.Collections.Generic.List<FxCallBack>.Enumerator cb)
    {
        if (!cb.MoveNext())
            yield break;

            float startDelay = 0.0f;
            float length = 0.0f;

            startDelay = cb.Current.startDelay;
            yield return new WaitForSeconds(startDelay);

            length = cb.Current.length;
            cb.Current.EventCallBack();

            yield return new WaitForSeconds(length);

		yield return StartCoroutine( PlayFxCallback( cb ) );
	}

    /// <summary>
    /// Fires the callback at the key's current position once, without advancing the position.
    /// </summary>
    private System.Collections.IEnumerator PlayCallback(string key)
    {
        callBackList[key][loopIndex[key]].EventCallBack();
        yield return null;
    }

    /// <summary>
    /// Downloads the profile image of each friend entry in turn. The request code is checked again
    /// before each entry and after each download, so a newer request makes this one stop. The image
    /// is applied to the cell named "FbFriend_" plus the entry index, if that cell exists.
    /// </summary>
    private IEnumerator RequestSnsFriendsProfileImage(int requestCode)
    {
        if (FriendsInvite.IsRequestSnsFriendsProfileImageValid(requestCode) == true && FriendsInvite._facebookFriendInfoList != null)
        {
            for (int i = 0; FriendsInvite.IsRequestSnsFriendsProfileImageValid(requestCode) == true && i < FriendsInvite._facebookFriendInfoList.Count; ++i)
            {
                Dictionary<string, object> infoDict = FriendsInvite._facebookFriendInfoList[i] as Dictionary<string, object>;
                if (infoDict.ContainsKey("profileImageURL"))
                {
 					var www = new WWW( infoDict[ "profileImageURL" ] as string );
 					yield return www;
 
                    if (FriendsInvite.IsRequestSnsFriendsProfileImageValid(requestCode) == true)
                    {
                        Transform cell = FriendsInvite._verticalScrollGo.transform.Find(string.Format("scroll_view_item_parent/{0}{1}", "FbFriend_", i));
                        if (cell != null)
                        {
							FriendInviteListScrollCell.SetProfileImage(cell, www.texture);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After the download, every condition is checked again. The URL is compared as an object,
    /// which in C# compares references, so the texture is applied only if the cell still holds that
    /// same string instance and object.
    /// </summary>
    private IEnumerator RequestSnsFriendProfileImage(int cellDataIdx)
    {
        if (cellDataIdx < FriendsInvite._cellDataList.Count && FriendsInvite._cellDataList[cellDataIdx]._infoDict != null &&
            FriendsInvite._cellDataList[cellDataIdx]._infoDict.ContainsKey("profileImageURL") &&
            FriendsInvite._cellDataList[cellDataIdx]._go != null)
        {
            string profileImageURL = FriendsInvite._cellDataList[cellDataIdx]._infoDict["profileImageURL"] as string;

            WWW www = new WWW(profileImageURL);
            yield return www;

            if (cellDataIdx < FriendsInvite._cellDataList.Count && FriendsInvite._cellDataList[cellDataIdx]._infoDict != null &&
                FriendsInvite._cellDataList[cellDataIdx]._infoDict.ContainsKey("profileImageURL") &&
                FriendsInvite._cellDataList[cellDataIdx]._infoDict["profileImageURL"] == (object)profileImageURL &&
                FriendsInvite._cellDataList[cellDataIdx]._go != null)
            {
                FriendInviteListScrollCell.SetProfileImage(FriendsInvite._cellDataList[cellDataIdx]._go.transform, www.texture);
            }
        }
    }

    /// <summary>
    /// Holds a TimeCb callback together with its target time and the parameter to pass to it.
    /// </summary>
    public class Old_TimeCbData {
        public TimeCb _cb;
        public float _targetTime;
        public object _cbParam;
    }
} // class.
