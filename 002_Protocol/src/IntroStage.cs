/*
 * Runs the intro stage, from login to the hand-off into the camp stage. Activate builds the login,
 * username and symbol pages, and it first clears in-game state when the player comes back from
 * play. Update opens the Login page on the first frame, and LateUpdate takes the background page
 * from the additively loaded "Intro" scene. After login, OnGameEvent walks a fixed chain of server
 * requests, each sent only when the previous response event arrives: purchase init and check, an
 * optional event prize, then items, friends, hero pics, expedition, map, herobook and tutorial.
 * The chain ends in the Camp stage.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Xml;
using System.Text;

public class IntroStage : BaseStage
{
	public enum Page
	{
		Invalid,
		SplashImg,
		Login,
		Username,
		SymbolSel,
		Camp,
	}
	
	private enum UsernamePageState
	{
		Input,
		Confirm,
	}
	
	/// <summary>
	/// Written into the password field in place of the saved hash whenever a hash exists (see the
	/// Login case in SetPage); the hash itself is never shown.
	/// </summary>
	public const string kUse_GameData_userData_sha1pwd = "!@#$%^&*(){}[];'";
	public const int	kAccountPwdMinLength = 6;
	public const int	kAccountPwdMaxLength = 16;
	/// <summary>
	/// Bounds on the weighted username length from CheckUserName, where letters and digits count 1
	/// and accepted CJK, kana or Hangul characters count 2; for example "ab가나" weighs 1+1+2+2 = 6,
	/// which is inside 4..16.
	/// </summary>
	public const int	kUsernameMinByte = 4;
	public const int	kUsernameMaxByte = 16;
	
	
	/// <summary>
	/// Created anew in every Activate and set to null in Deactivate, so it is only valid while the
	/// stage is active.
	/// </summary>
	public LoginPage _loginPage;

	public GameObject _usernamePageGo;
	
	public GameObject _symbolSelPageGo;
	
	/// <summary>
	/// Set to Invalid in Activate so the next Update opens the Login page; SetPage assigns it only
	/// after all page work is done.
	/// </summary>
	private Page 					_curPageType;
	/// <summary>
	/// Decides which button names OnClick accepts on the username page: button/OkButton in Input,
	/// and button_002 buttons in Confirm.
	/// </summary>
	private UsernamePageState		_usernamePageState;
	
	
	public override Type GetStageType()
	{
		return Type.Intro;
	}

	public override void Activate()
	{
		base.Activate();
		
		// Invalid is never a real page, so this forces Update to call SetPage(Login) once after
		// each activation.
		_curPageType = Page.Invalid;
		
		// Only when returning from a game: the battle player and tutorial manager are torn down,
		// shared data is cleared, and the saved account and hash are reread from PlayerPrefs
		// (empty strings if absent) so the Login page can prefill them. The flag is cleared so a
		// later activation skips this block.
		if (Util._moveToIntro_fromInGame)
		{
			if (Pj1._battlePlayer != null)
			{
				Pj1._battlePlayer.DeactivateBattleSeq();
				Pj1._battlePlayer.DeactivateBattleEnv();
				Pj1._battlePlayer.Uninit();
				Pj1._battlePlayer = null;
			}
			
			if (Pj1._tutorialMgr != null)
			{
				Pj1._tutorialMgr.Uninit();
				Pj1._tutorialMgr = null;
			}
			
			FriendsInvite.ClearData();
			GameData.ClearData();
			string account = PlayerPrefs.GetString("account", string.Empty);
			string sha1pwd = PlayerPrefs.GetString("sha1pwd", string.Empty);
			GameData._userData._account = account;
			GameData._userData._sha1pwd = sha1pwd;
			Pj1._dailyQuestMgr.ClearQuest();
			Pj1._soundMgr.AddBgm("bgm_title");
			
			Util._moveToIntro_fromInGame = false;
		}
		
		// A fresh login page on each activation; Deactivate uninitialises it, so the two calls
		// must stay paired.
		_loginPage = new LoginPage();
		_loginPage.Init();
		
		// Both pages are loaded hidden and shown only by SetPage; their OK buttons are registered
		// through Util.Register_GameMgr_OnClick so those clicks can reach OnClick.
		_usernamePageGo = Util.AddUiPage(14, "UiPage/UI_Intro_UsernamePage", true, true, true, true);
		_usernamePageGo.SetActive(false);
		Util.Register_GameMgr_OnClick(_usernamePageGo.transform.Find("Anchor/button/OkButton").gameObject.GetComponent<UIButtonMessage>());

		_symbolSelPageGo = Util.AddUiPage(9, "UiPage/UI_Intro_SymbolSelPage", true, true, true, true);
		_symbolSelPageGo.SetActive(false);
		Util.Register_GameMgr_OnClick(_symbolSelPageGo.transform.Find("Anchor/PagePanel/SymbolSelPage/OkButton").gameObject.GetComponent<UIButtonMessage>());
		
		// Loads the Intro scene only when no background page survives from before; LateUpdate then
		// picks up that scene's background page and destroys the scene root.
		if( Util.IsNull(Pj1._gameMgr._backGroundPage) )
		{	
			Application.LoadLevelAdditive("Intro");
		}
	}

	public override void Deactivate()
	{
		// Resets the shared exception flag, then removes everything Activate created, including
		// the background page, before the base class deactivates.
		Util._exceptionFlag = false;
		
		Pj1._soundMgr.ClearBgm();
		
		_loginPage.Uninit();
		_loginPage = null;
		
		GameObject.Destroy(_usernamePageGo);
		GameObject.Destroy(_symbolSelPageGo);
		
		if (Pj1._gameMgr._backGroundPage != null)
		{
			GameObject.Destroy(Pj1._gameMgr._backGroundPage);
			Pj1._gameMgr._backGroundPage = null;
		}

		base.Deactivate();
	}

	public override void Update()
	{
		base.Update();

		// The first Update after Activate falls into this branch; after that _curPageType is never
		// Invalid again.
		if (_curPageType == Page.Invalid)
		{
			SetPage(Page.Login);
		}
		
		_loginPage.Update();
		
		// Runs every frame while the username input exists; when the label holds at most one
		// character the font size is forced back to 36, undoing the enlarged first-character size.
		if (GameObject.Find ("UsernamePage/UsernameInput/Label") != null)
		{
			UILabel usernameLabel = GameObject.Find ("UsernamePage/UsernameInput/Label").GetComponent<UILabel>();
			
			if (usernameLabel.text.Length <= 1) // 한글의 첫 입력 시엔 폰트 사이즈가 커진다
			{
				if(usernameLabel.fontSize != 36)
				{
					usernameLabel.fontSize = 36;
				}
			}
		}
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
		
		// Polls every frame until a background page exists. The "Intro" object comes from the
		// additive load in Activate and may not be present on the first frames.
		if( Util.IsNull(Pj1._gameMgr._backGroundPage) )
		{
			GameObject goIntro = GameObject.Find("Intro");
		
			if(Util.IsNotNull(goIntro))
			{
				titleMain titleMainObj = goIntro.GetComponent<titleMain>();
			
				if( Util.IsNotNull(titleMainObj._backGroundPage) )
				{
					// Attaches the page, stores it on the game manager so Deactivate can destroy
					// it, shows it, writes the label as "v {view version} ({build time})" and
					// moves the hierarchy to UI layer 9.
					Util.AttachUiPage(titleMainObj._backGroundPage, true);
					Pj1._gameMgr._backGroundPage = titleMainObj._backGroundPage;
					
					if( Util.IsNotNull(Pj1._gameMgr._backGroundPage) )
					{
						Pj1._gameMgr._backGroundPage.SetActive(true);
						
						Pj1._gameMgr._backGroundPage.transform.FindChild("Anchor/PagePanel/Version").GetComponent<UILabel>().text = string.Format("v {0} ({1})", Version.GetCurViewVersion(), Version.GetBuildTime());;
						
						UiUtil.SetUiLayer(Pj1._gameMgr._backGroundPage.transform, 9);
					}
				}
				
				// The Intro root is destroyed whether or not it had a background page. In the
				// latter case later frames find no "Intro" object and the background stays empty.
				GameObject.Destroy(goIntro);
			}
		}
	}

	public void SetPage(Page newPageType)
	{
		// Activates the login page only on entering Login and deactivates it on any other page, so
		// repeated calls do not toggle it twice.
		if (newPageType == Page.Login && !_loginPage.IsActive())
		{
			_loginPage.Activate();
		}
		else if (newPageType != Page.Login && _loginPage.IsActive())
		{
			_loginPage.Deactivate();
		}
		
		_usernamePageGo.SetActive(newPageType == Page.Username ? true : false);
		
		// Entering Username always resets the sub-state to Input. The description text is picked
		// from the server locale and, for Global and DEV, from the language code; unknown servers
		// get the Korea text.
		if (newPageType == Page.Username)
		{
			_usernamePageState = UsernamePageState.Input;

			GameObject text_UsernamePage_Description = _usernamePageGo.transform.Find ("Anchor/PagePanel/UsernamePage/description").gameObject;
			text_UsernamePage_Description.SetActive(true);
			
			UILabel description = text_UsernamePage_Description.GetComponent<UILabel>();
			
			if(description != null)
			{
				switch ( Util._serverLocale )
				{
				case Util.Server.Global:
				case Util.Server.DEV:
                    if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[0])
					{
						description.text = TableData.GetStr("db_text_ui", "login_name_text_korea", "text");
					}
                    else if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[1] || Pj1._languageCode == OptionConfig.kLanguageTextCodeString[2])
					{
						description.text = TableData.GetStr("db_text_ui", "login_name_text_china", "text");
					}
                    else if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[4])
					{
						description.text = TableData.GetStr("db_text_ui", "login_name_text_japan", "text");
					}
					else
					{
						description.text = TableData.GetStr("db_text_ui", "login_name_text_global", "text");
					}
					break;
					
				case Util.Server.Asia:
					description.text = TableData.GetStr("db_text_ui", "login_name_text_asia", "text");
					break;
					
				case Util.Server.China:
					description.text = TableData.GetStr("db_text_ui", "login_name_text_china", "text");
					break;
					
				case Util.Server.Japan:
					description.text = TableData.GetStr("db_text_ui", "login_name_text_japan", "text");
					break;
					
				default:
					description.text = TableData.GetStr("db_text_ui", "login_name_text_korea", "text");
					break;
				}
			}
		}
		
		if(newPageType == Page.SymbolSel)
		{
			// The symbol index is fixed at 2, so symbol_select is requested as soon as this page
			// is set, with no choice on screen.
			int symbolIndex			= 2;
			
			Pj1.RequestWww("symbol_select", Protocol.SymbolSelect.MakeInput(symbolIndex));
		}
		
		switch (newPageType)
		{
		case Page.Login:
			// Login
			{
				// Prefills only while the login widgets exist in the scene. PwdInput is looked up
				// without a check, so it must exist whenever IdInput does.
				if (GameObject.Find ("LoginPage/IdInput") != null)
				{
					if (GameData._userData._account.Length > 0)
					{
						GameObject.Find ("LoginPage/IdInput").GetComponent<UIInput>().value = GameData._userData._account;
					}
					if (GameData._userData._sha1pwd.Length > 0)
					{
						GameObject.Find ("LoginPage/PwdInput").GetComponent<UIInput>().value = kUse_GameData_userData_sha1pwd;
					}
					else
					{
						GameObject.Find ("LoginPage/PwdInput").GetComponent<UIInput>().value = string.Empty;
					}
				}
			}
			break;
			
		case Page.Camp:
			Pj1.RequestWww("camp_initialize", Protocol.CampInitialize.MakeInput());
			break;
		}
		
		_curPageType = newPageType;
	}

	/// <summary>
	/// Returns false at once while inactive. Otherwise it returns the base result, which only a
	/// direct-login output overrides with true.
	/// </summary>
	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (!IsActive())
		{
			return false;
		}

		bool handled = base.OnGameEvent(gameEvent, eventData);

		switch (gameEvent)
		{
		case Pj1.GameEvent.MemberLoginOutput:
			{
				// Only direct logins are handled here. On "success": a user with no sid must
				// register a name, a symbol index of -1 means no symbol yet, and anyone else goes
				// straight to camp_initialize. OptionConfig.LoadUserData runs after any of the
				// three. Any other result goes back to Login unless Login is already showing.
				if (Protocol.MemberLogin._loginPurpose == Protocol.MemberLogin.LoginPurpose.Direct)
				{
					XmlDocument paramDoc	= eventData as XmlDocument;
					XmlNode root = paramDoc.DocumentElement;
						
					string resultStr		= root["result"].FirstChild.Value;
						
					if (resultStr == "success")
					{
						if (GameData._userData._userSid.Length == 0)
						{
							SetPage(Page.Username);
						}
						else if (GameData._userData._symbolIndex == -1)
						{
							SetPage(Page.SymbolSel);
						}
						else
						{
							Pj1.RequestWww("camp_initialize", Protocol.CampInitialize.MakeInput());
						}
						
						OptionConfig.LoadUserData();
					}
					else
					{
						if (_curPageType != Page.Login)
						{
							SetPage(Page.Login);
						}
					}
					
					handled = true;
				}
			}
			break;

		case Pj1.GameEvent.UsernameRegisterOutput:
			{
				string resultStr		= eventData as string;
					
				// A result starting with "success" needs nothing here; any other result returns
				// the page to Input so the name can be edited and sent again.
				if(resultStr.StartsWith("success"))
				{
				}
				else
				{
					SetUsernamePageState(UsernamePageState.Input);
				}
			}
			break;

		case Pj1.GameEvent.CampInitializeOutput:
			{
				// Initialize HtPurchase(server communication for purchase).
				HtPurchase.Init();
			}
			break;
			
		case Pj1.GameEvent.HtPurchaseInitFinished:
			{
				// Only DEV builds outside the editor report a failed purchase init; purchase_check
				// is requested in every case, so the chain continues even after a failure.
				if(BuildConfig._config == BuildConfig.Config.DEV && 
					HtPurchase._initState != HtPurchase.InitState.Init_Success && 
					BuildConfig._platform != BuildConfig.Platform.Editor)
				{
					string	resultString = eventData as string;
					
					string errorMessage = string.Format ("HtPurchase Init_Failed.\n{0}", resultString);
					
					HtLog.LogError (errorMessage);
					Util.MsgBox (errorMessage);
				}
					
				Pj1.RequestWww("purchase_check", Protocol.PurchaseCheck.MakeInput());
			}
			break;
		case Pj1.GameEvent.PurchaseCheckOutput:
			{
				XmlDocument paramDoc = eventData as XmlDocument;
				XmlNode root = paramDoc.DocumentElement;

				XmlNode n_purchase_check	= root["purchase_check"];
						
				// True only when the response has a purchase_check node with a non-empty
				// product_id attribute.
				bool hasServerPurchaseStock	= n_purchase_check != null && 
											n_purchase_check.Attributes["product_id"] != null && 
											n_purchase_check.Attributes["product_id"].Value.Length > 0;	
										
				// 상점 페이지에서 로딩되지 않았으면 체크할 필요없음.
				if(HtPurchase._initState == HtPurchase.InitState.Init_Success)
				{
					// 서버에 정보가 있거나 구글 비지니스에 정보가 누락된 상품이 있을 시 진행.
					if(hasServerPurchaseStock || HtPurchase._purchases.Count > 0)
					{
						// Local pending purchases take priority over the server record, and at
						// most one is expected. Each is routed by the protocol that
						// HtPID.GetPurchaseProtocol finds for its SKU to that protocol's step2; an
						// unknown protocol asserts and finishes the check directly so the chain
						// still moves on.
						if(HtPurchase._purchases.Count > 0)
						{
							Util.Assert(HtPurchase._purchases.Count == 1);
						
							GooglePurchaseTemplate 	purchase 		= HtPurchase._purchases[0];
									
							string 					sku				= purchase.SKU;
									
							switch(HtPID.GetPurchaseProtocol(sku))
							{
							case HtPurchase.PurchaseProtocol.gold_buy:
								HtPurchase_gold_buy.PurchaseCheck_gold_buy_step2(purchase);
								break;
							case HtPurchase.PurchaseProtocol.daily_gold_buy:
								HtPurchase_daily_gold_buy.PurchaseCheck_daily_gold_buy_step2(purchase);
								break;
							case HtPurchase.PurchaseProtocol.limited_sale_buy:
								HtPurchase_limited_sale_buy.PurchaseCheck_limited_sale_buy_step2(purchase);
								break;
							default:
								Util.Assert (false);
								Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.PurchaseCheckFinished, null);
								break;
							}
						}
						else
						{
							Util.Assert (hasServerPurchaseStock);
							Util.Assert (HtPurchase._purchases.Count == 0);
									
							XmlNode n_product_id	= n_purchase_check.Attributes["product_id"];
							string product_id		= n_product_id.Value;
									
							switch(HtPID.GetPurchaseProtocol(product_id))
							{
							case HtPurchase.PurchaseProtocol.gold_buy:
								HtPurchase_gold_buy.PurchaseCheck_gold_buy_step3(product_id);
								break;
							case HtPurchase.PurchaseProtocol.daily_gold_buy:
								HtPurchase_daily_gold_buy.PurchaseCheck_daily_gold_buy_step3(product_id);
								break;
							case HtPurchase.PurchaseProtocol.limited_sale_buy:
								HtPurchase_limited_sale_buy.PurchaseCheck_limited_sale_buy_step3(product_id);
								break;
							default:
								Util.Assert (false);
								Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.PurchaseCheckFinished, null);
								break;
							}
						}
					}		
					else
					{
						Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.PurchaseCheckFinished, null);
					}		
				}
				else
				{
					Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.PurchaseCheckFinished, null);
				}
				
			}
			break;
		
		case Pj1.GameEvent.PurchaseCheckFinished:
			{
				// hive에서만 체크함.
				if (Pj1._htHiveData._state == HtHiveMgr.State.Play_HiveState)									
				{
					
					// The Hive login prize is requested only in the Hive play state and only when
					// its code is not already listed; its output event leads on to item_list. In
					// every other case item_list is requested directly.
					if(!GameData._eventPrize_EventCodeList.Contains(GameData.EventPrize_EventCode.HiveLoginPrize))
					{
						// 선물 이벤트를 위한 체크.
						Pj1.RequestWww("event_prize_acquire",Protocol.EventPrizeAcquire.MakeInput (
							GameData.EventPrize_EventCode.HiveLoginPrize));
					}
					else
					{
						Pj1.RequestWww("item_list", Protocol.ItemList.MakeInput(true, true));
					}
				}
				else
				{
					Pj1.RequestWww("item_list", Protocol.ItemList.MakeInput(true, true));
				}
				
			}
			break;
			
		case Pj1.GameEvent.EventPrizeAcquireOutput:
			{
				Pj1.RequestWww("item_list", Protocol.ItemList.MakeInput(true, true));
			}
			break;
		
		// Each response here just requests the next step: items lead to friends, and friends lead
		// to hero pics.
		case Pj1.GameEvent.UpdateItemList:
			{
				Pj1.RequestWww("friend2_list", Protocol.FriendList.MakeInput());
			}
			break;
		
		case Pj1.GameEvent.FriendListOutput:
			Pj1.RequestWww("heropic2_list", Protocol.HeroPicList.MakeInput());
			break;

		case Pj1.GameEvent.HeroPicListOutput:
			// Expedition info is fetched only when the user level reaches the level GetReqLevel
			// gives for Episode.난이도.보통; otherwise the chain skips straight to the map request.
			if (GameData._userData._level >= GameData._expeditionData.GetReqLevel(Episode.난이도.보통))
			{
				Pj1.RequestWww("expedition_info", Protocol.ExpeditionInfo.MakeInput());
			}
			else
			{
				Protocol.MapInfo.Request();
			}
			break;

		case Pj1.GameEvent.ExpeditionInfoOutput:
			Protocol.MapInfo.Request();
			break;

		case Pj1.GameEvent.MapInfoOutput:
			Pj1.RequestWww("herobook_info", Protocol.HeroBookInfo.MakeInput());
			break;

		case Pj1.GameEvent.HeroBookInfoOutput:
			Pj1.RequestWww("tutorial_info", Protocol.TutorialInfo.MakeInput());
			break;

		case Pj1.GameEvent.TutorialInfoOutput:
			{
			XmlNode root = eventData as XmlNode;
			// The tutorial state attribute must be an integer string, since Convert.ToInt32 throws
			// on any other text. When TutorialCampInitProcess(true) returns true this handler does
			// nothing more; otherwise it moves to the Camp stage on CampMainPage and shows the
			// waiting popup.
			string tutorialState = root["tutorial"].Attributes["state"].Value;
			TutorialGlobalData._outGame_Tutorial_Server_Step = Convert.ToInt32(tutorialState);
				
			if (!TutorialMgr.TutorialCampInitProcess(true))
			{
				SetNextStage (Type.Camp, "CampMainPage");
				CommonUi._waitingPopup.SetActive (true);
			}
			}
			break;
		}
		return handled;
	}
	
	/// <summary>
	/// Returns true only if every character is in an uppercase, lowercase or decimal-digit Unicode
	/// category, so an empty string passes. Letters outside ASCII also pass if their category
	/// matches.
	/// </summary>
	public static bool IsValidAccountPwdChar(string str)
	{
		for (int i = 0; i < str.Length; ++i)
		{
			UnicodeCategory uc = Char.GetUnicodeCategory(str, i);
			
			switch (uc)
			{
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
			case UnicodeCategory.DecimalDigitNumber:
				{
					// just skip.
				}
				break;
			default:
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	public override void OnClick(GameObject uiObj)
	{
		// The username page's clicks are matched as "parent/name", because the Input and Confirm
		// views both have an OkButton.
		if (_curPageType == Page.Username)
		{
			string usernameString			= GameObject.Find ("UsernamePage/UsernameInput").GetComponent<UIInput>().value;
			string uiFullName				= uiObj.transform.parent.name + "/" + uiObj.name;

			switch (_usernamePageState)
			{
			case UsernamePageState.Input:
				{
					if(uiFullName == "button/OkButton")
					{
						// Moves to Confirm only after CheckUserName accepts the name; on rejection
						// CheckUserName has already shown its message.
						if (CheckUserName(usernameString))
						{
							SetUsernamePageState(UsernamePageState.Confirm);
						
						}
					}
				}
				break;

			case UsernamePageState.Confirm:
				{
					if(uiFullName == "button_002/OkButton")
					{
						// Registration is sent from Confirm, and UsernameRegisterOutput decides
						// what happens next: a non-success result drops back to Input.
						Pj1.RequestWww("username_register", Protocol.UsernameRegister.MakeInput(usernameString));
					}
					else if(uiFullName == "button_002/CancleButton")
					{
						SetUsernamePageState(UsernamePageState.Input);
					}
				}
				break;
			}

		}

		// Checked for any page: the quit button opens message 900, and the "ok" passed here is the
		// string OnQuitPopup compares with customData02.
		if (IsActive())
		{
			switch (uiObj.name)
			{
			case "Bn_AppQuit":
                CommonUi._basicMsgBox.Activate(new BasicMsgBox.ResultHandler(OnQuitPopup), 900, null, null, "ok", BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
				break;

			}
		}
	}

	/// <summary>
	/// Shows the plain title, button and description objects for Input and their _002 twins for
	/// Confirm. The name input is editable only in Input, and any other value asserts.
	/// </summary>
	private void SetUsernamePageState(UsernamePageState newState)
	{
		switch (newState)
		{
		case UsernamePageState.Input:
			{
				_usernamePageGo.transform.Find("Anchor/title").gameObject.SetActive(true);
				_usernamePageGo.transform.Find("Anchor/button").gameObject.SetActive(true);
				_usernamePageGo.transform.Find("Anchor/PagePanel/UsernamePage/description").gameObject.SetActive(true);
				GameObject.Find ("UsernamePage/UsernameInput").GetComponent<UIInput>().enabled = true;
				
				_usernamePageGo.transform.Find("Anchor/title_002").gameObject.SetActive(false);
				_usernamePageGo.transform.Find("Anchor/button_002").gameObject.SetActive(false);
				_usernamePageGo.transform.Find("Anchor/PagePanel/UsernamePage/description_002").gameObject.SetActive(false);
				
				_usernamePageState = UsernamePageState.Input;
			}
			break;

		case UsernamePageState.Confirm:
			{
				_usernamePageGo.transform.Find("Anchor/title").gameObject.SetActive(false);
				_usernamePageGo.transform.Find("Anchor/button").gameObject.SetActive(false);
				_usernamePageGo.transform.Find("Anchor/PagePanel/UsernamePage/description").gameObject.SetActive(false);
				GameObject.Find ("UsernamePage/UsernameInput").GetComponent<UIInput>().enabled = false;
				
				_usernamePageGo.transform.Find("Anchor/title_002").gameObject.SetActive(true);
				_usernamePageGo.transform.Find("Anchor/button_002").gameObject.SetActive(true);
				_usernamePageGo.transform.Find("Anchor/PagePanel/UsernamePage/description_002").gameObject.SetActive(true);
				
				_usernamePageState = UsernamePageState.Confirm;
			}
			break;

		default:
			Util.Assert (false); break;
		}
	}

	/// <summary>
	/// Weighs every character and stops at the first one the server locale does not allow. Letters
	/// and digits weigh 1. Global and DEV accept CJK ideographs, kana and Hangul syllables at
	/// weight 2, Asia and China accept only CJK, Japan accepts kana and CJK, and other servers
	/// accept only Hangul. A rejected character shows a locale-specific message and returns false.
	/// </summary>
	private static bool CheckUserName(string username)
	{
		int usernameLength = 0;
		
		// 닉네임 체크.
		foreach (char ch in username.ToCharArray())
		{
			UnicodeCategory uc = Char.GetUnicodeCategory(ch);
			switch (uc)
			{
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
			case UnicodeCategory.DecimalDigitNumber:
				++usernameLength;
				break;
			default:
				
				switch ( Util._serverLocale )
				{
				case Util.Server.Global:
				case Util.Server.DEV:
                    if (GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End
						)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
                    if (GlobalLanguageUnicode._Japan_Unicode_Hira_Begin <= ch && ch <= GlobalLanguageUnicode._Japan_Unicode_Hira_End ||
                        GlobalLanguageUnicode._Japan_Unicode_Kata_Begin <= ch && ch <= GlobalLanguageUnicode._Japan_Unicode_Kata_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End
						)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
					if (Hangul._Hangul_Syllables_Begin <= ch && ch <= Hangul._Hangul_Syllables_End)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
					{
						if(Pj1._languageCode == OptionConfig.kLanguageTextCodeString[0])
						{
							CommonUi._basicMsgBox.Activate(null, 81, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						}
                        else if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[1] || Pj1._languageCode == OptionConfig.kLanguageTextCodeString[2])
						{
							CommonUi._basicMsgBox.Activate(null, 117, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						}
                        else if (Pj1._languageCode == OptionConfig.kLanguageTextCodeString[4])
						{
							CommonUi._basicMsgBox.Activate(null, 118, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						}
						else
						{
							CommonUi._basicMsgBox.Activate(null, 99, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						}
						return false;
					}
					break;
				
				case Util.Server.Asia:
				case Util.Server.China:
                    if (GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End
						)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
					{
						CommonUi._basicMsgBox.Activate(null, 117, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						return false;
					}
					break;
				
				case Util.Server.Japan:
                    if (GlobalLanguageUnicode._Japan_Unicode_Hira_Begin <= ch && ch <= GlobalLanguageUnicode._Japan_Unicode_Hira_End ||
                        GlobalLanguageUnicode._Japan_Unicode_Kata_Begin <= ch && ch <= GlobalLanguageUnicode._Japan_Unicode_Kata_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End ||
						GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= ch && ch <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End
						)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
					{
						CommonUi._basicMsgBox.Activate(null, 118, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						return false;
					}
					break;
				
				default:
					if (Hangul._Hangul_Syllables_Begin <= ch && ch <= Hangul._Hangul_Syllables_End)
					{
						Util.Assert (uc == UnicodeCategory.OtherLetter);
						usernameLength += 2;
					}
					else
					{
						CommonUi._basicMsgBox.Activate(null, 81, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
						return false;
					}
					break;
				}
				
				break;
			}
		}
		
		// An empty name weighs 0 and fails here. For example, "홍길동" weighs 6 and passes, and a
		// 17-letter ASCII name weighs 17 and fails with message 82.
		if (usernameLength < kUsernameMinByte || usernameLength > kUsernameMaxByte)
		{
			CommonUi._basicMsgBox.Activate(null, 82, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
			return false;
		}

		// The prohibited-word check runs only after the length check passes, and a hit shows
		// message 97.
		if (ProhibitedWords.IsContainsProhibitedWords(username) == true)
		{
			CommonUi._basicMsgBox.Activate(null, 97, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Quits the application only when the custom data is "ok" and Button02 was pressed; every
	/// other button just closes the box.
	/// </summary>
	public void OnQuitPopup(BasicMsgBox.Button button, object customData01, object customData02)
	{
		string	actionStr = customData02 as string;
		
		if(actionStr == "ok")
		{
			switch (button)
			{
			case BasicMsgBox.Button.Button02: Util.ApplicationQuit(); break;
			}
		}
	}
}
