/*
 * Drives the in-battle UI page. Init loads the page prefab, caches the thumbnail slots and the
 * turn-order manager, and registers OnClick. An Activate variant then fills the team labels, sets
 * the play-mode buttons and places the give-up button. Update runs delayed activations and the
 * turn-order display each frame. Play mode and speed live in GameData._userData, and SetPlayMode
 * mirrors them into the global time scale. The wanted-battle path shares defeat counters between
 * its two public methods and pauses the battle player until each round intro ends. Deactivate
 * hides the page; Uninit destroys it.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class BattleUi
{
    /// <summary>
    /// Message index handed to CommonUi._basicMsgBox when the give-up button is pressed;
    /// OnMsgBoxResult handles the reply.
    /// </summary>
    public const int kGiveupMsgIndex = 800;

	/// <summary>
	/// Wraps one hero portrait slot: the constructor hides it, caches its Animator and clears the
	/// defeat overlay, SetThumb fills it and shows it, and SetDefeat toggles the overlay. The _name
	/// and _level fields are read back later to build the team-info labels.
	/// </summary>
	public class ThumbUi
	{
		public GameObject _go;
        public string _name = string.Empty;
        public int _level;
        public int _code;
        public Animator _ani;

        public ThumbUi(GameObject go) {
            _go = go;
            _go.SetActive(false);
            _ani = _go.GetComponent<Animator>();
            SetDefeat(false);
        }

        public void SetThumb(string name, int level, int code) {
            _name = name;
            _level = level;
            _code = code;

            // A null name leaves the label untouched; the top strip calls this with null so only
            // the portrait changes.
            if (name != null) {
                string formatText = string.Format("Lv{0}\n{1}", level, name);
                _go.transform.Find("Label_User_Name").GetComponent<UILabel>().text = formatText;
            }
            UITexture sprite = _go.transform.Find("Sprite_Thumb").GetComponent<UITexture>();
            Util.SetHeroThumb(sprite, (uint)code, true, UIDrawCall.Clipping.AlphaClip);
            _go.SetActive(true);
        }

        public void SetDefeat(bool isDefeat = false) {
            _go.transform.Find("Sprite_Defeat").gameObject.SetActive(isDefeat);
        }
    }

    /// <summary>
    /// Three slots per side on the Battle_Start_Wanted intro panel and three on the
    /// Battle_Turn_Wanted top strip, all filled by Init in index order 0 to 2.
    /// </summary>
    private ThumbUi[] thumbUi_user;
    private ThumbUi[] thumbUi_enemy;
    private ThumbUi[] thumbTopUi_user;
    private ThumbUi[] thumbTopUi_enemy;

	public GameObject _pageGo;
	private bool _isActive = false;
	private Transform _actionOrderTr;
	/// <summary>
	/// Objects waiting to be shown, mapped to the Time.time at which Update activates them;
	/// Deactivate discards pending entries.
	/// </summary>
	private Dictionary<GameObject, float> _goActivateTimeDict = new Dictionary<GameObject, float>();
	public TurnOrderUiMgr _turnOrderUiMgr;

    /// <summary>
    /// Count of defeated units per side in a wanted battle. Slots are filled in order and defeats
    /// advance one at a time, so the count is also the slot index of the unit currently fighting.
    /// </summary>
    private int user_defeatIndex;
    private int enemy_defeatIndex;

    public void Init()
    {
		_pageGo = Util.AddUiPage ("UiPage/UI_Battle", true, true, true, true);
		_pageGo.SetActive (false);

		_pageGo.transform.Find ("Anchor/Battle_Start").gameObject.SetActive(false);
        _pageGo.transform.Find("Anchor/Battle_Start_Wanted").gameObject.SetActive(false);
        _pageGo.transform.Find("Anchor/Battle_Turn_Wanted").gameObject.SetActive(false);

        thumbUi_user = new ThumbUi[3];
        thumbUi_enemy = new ThumbUi[3];
        thumbTopUi_user = new ThumbUi[3];
        thumbTopUi_enemy = new ThumbUi[3];

        // Each child path must exist in the prefab; Find returns null for a missing one and the
        // .gameObject access then throws.
        for (int i = 0; i < 3; i++) {
            thumbUi_user[i] = new ThumbUi(_pageGo.transform.Find(string.Format("Anchor/Battle_Start_Wanted/User_{0}", i)).gameObject);
            thumbUi_enemy[i] = new ThumbUi(_pageGo.transform.Find(string.Format("Anchor/Battle_Start_Wanted/Enemy_{0}", i)).gameObject);
            thumbTopUi_user[i] = new ThumbUi(_pageGo.transform.Find(string.Format("Anchor/Battle_Turn_Wanted/User_Team/User_{0}", i)).gameObject);
            thumbTopUi_enemy[i] = new ThumbUi(_pageGo.transform.Find(string.Format("Anchor/Battle_Turn_Wanted/Enemy_Team/Enemy_{0}", i)).gameObject);
        }

		_actionOrderTr = _pageGo.transform.Find("Anchor/ActionOrder");
        _actionOrderTr.gameObject.SetActive(false);

		_turnOrderUiMgr = new TurnOrderUiMgr ();
		_turnOrderUiMgr.Init (_actionOrderTr);

		// OnClick stays registered with the game manager until Uninit unregisters it, before the
		// page is destroyed.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler (this, OnClick);
    }

    public void Uninit()
    {
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler (this);
		// Resets the time scale so a fast-play setting does not outlive the battle page.
		Util.RestorePlayTimeScale ();

        thumbUi_user = null;
        thumbUi_enemy = null;
		_turnOrderUiMgr.Uninit ();
		_turnOrderUiMgr = null;

		GameObject.Destroy (_pageGo);
		_pageGo = null;
    }

	/// <summary>
	/// Shows the page with optional team labels. Only when all four strings are non-null are the
	/// labels written and the Battle_Start intro shown; with any null, both team-info panels stay
	/// hidden. The give-up button is positioned after that choice because its height depends on
	/// whether TeamInfo_Left is active.
	/// </summary>
	public void Activate(string leftUserName = null, string leftUserLv = null, string rightUserName = null, string rightUserLv = null)
    {
		_isActive = true;
		_pageGo.SetActive (true);

		Transform startTr = _pageGo.transform.Find ("Anchor/Battle_Start");
		startTr.gameObject.SetActive (false);

		if (leftUserName != null && leftUserLv != null && rightUserName != null && rightUserLv != null) {
			string leftText = string.Format ("Lv{0} {1}", leftUserLv, leftUserName);
			string rightText = string.Format ("Lv{0} {1}", rightUserLv, rightUserName);
			_pageGo.transform.Find ("Anchor/Battle/TeamInfo/TeamInfo_Left/Label_Name").GetComponent<UILabel>().text = leftText;
			_pageGo.transform.Find ("Anchor/Battle/TeamInfo/TeamInfo_Right/Label_Name").GetComponent<UILabel>().text = rightText;
			startTr.Find("Label_Name_Left").GetComponent<UILabel>().text = leftText;
			startTr.Find("Label_Name_Right").GetComponent<UILabel>().text = rightText;

			_pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left").gameObject.SetActive (true);
			_pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Right").gameObject.SetActive (true);

            startTr.gameObject.SetActive(true);
        } else {
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left").gameObject.SetActive(false);
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Right").gameObject.SetActive(false);
        }

        ActivateGiveupButton ();
		// Auto mode is forced when the battle player does not allow manual play. visualOnly is
		// true here, so only the button sprites change and the time scale is left as it is.
		SetPlayMode (!Pj1._battlePlayer._isBtManualPossible || GameData._userData._btPlayMode == UserData.BtPlayMode.Auto, 
						GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay, true);
    }

	/// <summary>
	/// Resolves the id and level for each side before delegating. The left side uses the element
	/// read from the document root if present, otherwise leftUserInfo, otherwise the local user.
	/// The right side uses its root element, otherwise rightUserInfo, else null, which makes the
	/// four-string Activate hide the team info. A null document leaves all four values null.
	/// </summary>
	public void Activate(XmlDocument simResultDoc, BattlePlayer.UserInfo leftUserInfo, BattlePlayer.UserInfo rightUserInfo)
	{
		string leftSid = null;
		string leftLv = null;
		string rightSid = null;
		string rightLv = null;

		if (simResultDoc != null) {
			XmlNode root = simResultDoc.DocumentElement;
			if (root ["attacker"] != null) {
				leftSid = root ["attacker"].Attributes ["sid"].Value;
				// The level is taken from the first child node, so the level element must hold its
				// value as direct text.
				leftLv = root ["attacker"] ["level"].FirstChild.Value;
			} else {
				if (leftUserInfo != null) {
					leftSid = leftUserInfo._sid;
					leftLv = leftUserInfo._level;
				} else {
					leftSid = GameData._userData._userSid;
					leftLv = GameData._userData._level.ToString ();
				}
			}

			if (root ["defender"] != null) {
				rightSid = root ["defender"].Attributes ["sid"].Value;
				rightLv = root ["defender"] ["level"].FirstChild.Value;
			} else {
				if (rightUserInfo != null) {
					rightSid = rightUserInfo._sid;
					rightLv = rightUserInfo._level;
				}
			}
		}

		Activate (leftSid, leftLv, rightSid, rightLv);
        ActivateGiveupButton();
    }

    public void ActivateForDispatchBattle()
    {
        Activate(null, null, null, null);
        ActivateGiveupButton();
    }

    /// <summary>
    /// Both arrays must hold at least three entries. Non-empty entries are packed into the slots
    /// from index 0: with left entries empty, full, full, slots 0 and 1 get them and slot 2 stays
    /// hidden. Both defeat counters are reset, and the intro starts with the first unit on each
    /// side.
    /// </summary>
    public void ActivateForWantedBattle(WantedUnit[] leftUserInfo, WantedUnit[] rightUserInfo)
    {
        int userIndex = 0, enemyIndex = 0;
        for (int index = 0; index < 3; index++)
        {
            // Hiding slot index before filling slot userIndex is sound because userIndex never
            // exceeds index, so a slot filled earlier is never hidden by a later iteration.
            thumbUi_user[index]._go.SetActive(false);
            thumbTopUi_user[index]._go.SetActive(false);
            if (leftUserInfo[index].IsEmpty() == false)
            {
                int code = leftUserInfo[index].Code;
                // Last unit is real player
                if (index == 2)
                {
                    code = (int)Util.GetHeroPersonCode((uint)code);
                }
                thumbUi_user[userIndex].SetThumb(leftUserInfo[index].UserName, leftUserInfo[index].UnitLevel, code);
                thumbUi_user[userIndex].SetDefeat(false);
                thumbTopUi_user[userIndex].SetThumb(null, 0, code);
                thumbTopUi_user[userIndex].SetDefeat(false);
                userIndex++;
            }

            thumbUi_enemy[index]._go.SetActive(false);
            if (rightUserInfo[index].IsEmpty() == false)
            {
                // Every enemy code is converted to a person code, while on the left only the last
                // entry is.
                int code = (int)Util.GetHeroPersonCode((uint)rightUserInfo[index].Code);
                thumbUi_enemy[enemyIndex].SetThumb(rightUserInfo[index].UserName, rightUserInfo[index].UnitLevel, code);
                thumbUi_enemy[enemyIndex].SetDefeat(false);
                thumbTopUi_enemy[enemyIndex].SetThumb(null, 0, code);
                thumbTopUi_enemy[enemyIndex].SetDefeat(false);
                enemyIndex++;
            }
        }

        user_defeatIndex = 0;
        enemy_defeatIndex = 0;
        ActivateForWantedBattle(
            thumbUi_user[0]._name, thumbUi_user[0]._level.ToString(),
            thumbUi_enemy[0]._name, thumbUi_enemy[0]._level.ToString());

        _pageGo.transform.Find("Anchor/Battle_Turn_Wanted").gameObject.SetActive(true);
    }

    /// <summary>
    /// A "left" result marks the next enemy slot defeated and advances the enemy counter; "right"
    /// does the same for the user; any other string changes nothing. The next intro then starts for
    /// the slots the counters point at, e.g. after the first enemy falls, user slot 0 faces enemy
    /// slot 1.
    /// </summary>
    public void ActivateForWantedDefeat(string winner)
    {
        if (winner == "left")
        {
            thumbUi_enemy[enemy_defeatIndex].SetDefeat(true);
            thumbTopUi_enemy[enemy_defeatIndex].SetDefeat(true);
            enemy_defeatIndex++;
        }
        else if (winner == "right")
        {
            thumbUi_user[user_defeatIndex].SetDefeat(true);
            thumbTopUi_user[user_defeatIndex].SetDefeat(true);
            user_defeatIndex++;
        }

        ActivateForWantedBattle(
            thumbUi_user[user_defeatIndex]._name, thumbUi_user[user_defeatIndex]._level.ToString(),
            thumbUi_enemy[enemy_defeatIndex]._name, thumbUi_enemy[enemy_defeatIndex]._level.ToString());
    }

    /// <summary>
    /// Wanted-battle version of Activate that shows Battle_Start_Wanted instead of Battle_Start and
    /// runs the round intro. While the intro plays, BattleStateChangeFeedBack pauses the battle
    /// player on each state change. When the Battle_Wanted animation finishes, RoundFxEndHandler
    /// resumes play and unregisters that handler.
    /// </summary>
    private void ActivateForWantedBattle(string leftUserName = null, string leftUserLv = null, string rightUserName = null, string rightUserLv = null)
    {
        _isActive = true;
        _pageGo.SetActive(true);

        Transform startTr = _pageGo.transform.Find("Anchor/Battle_Start_Wanted");
        // Deactivating before the later SetActive(true) gives the intro panel a fresh enable every
        // round.
        startTr.gameObject.SetActive(false);

        if (leftUserName != null && leftUserLv != null && rightUserName != null && rightUserLv != null) {
            string leftText = string.Format("Lv{0} {1}", leftUserLv, leftUserName);
            string rightText = string.Format("Lv{0} {1}", rightUserLv, rightUserName);

            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left/Label_Name").GetComponent<UILabel>().text = leftText;
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Right/Label_Name").GetComponent<UILabel>().text = rightText;

            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left").gameObject.SetActive(true);
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Right").gameObject.SetActive(true);

            // Normal time scale during the intro; RoundFxEndHandler reapplies the chosen play
            // speed afterwards.
            Util.RestorePlayTimeScale();

            //ani play time이 도달할 시점에 BattlePlayer를 일시 정지시킨다. 
            Pj1._battlePlayer.RegisterBattlePlayerStateChangeHandler(BattleStateChangeFeedBack);


            startTr.gameObject.SetActive(true);
            startTr.GetComponent<AnimatorPlayer>().AnimatorPlayCallback("Battle_Wanted", RoundFxEndHandler);

            // Animation state names are built from the current slot index, e.g. UI_Battle_User1
            // for the second user unit.
            thumbUi_user[user_defeatIndex]._ani.Play(string.Format("UI_Battle_User{0}", user_defeatIndex));
            thumbUi_enemy[enemy_defeatIndex]._ani.Play(string.Format("UI_Battle_Enemy{0}", enemy_defeatIndex));

        }
        else
        {
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left").gameObject.SetActive(false);
            _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Right").gameObject.SetActive(false);
        }

        ActivateGiveupButton(true);
    }

    /// <summary>
    /// Places the give-up button 10 units below the bottom edge of a reference sprite. That sprite
    /// is the top-right user frame in a wanted battle, or the left team-info background when that
    /// panel is shown; otherwise a fixed top of 360 is used. World Y is multiplied by 360 to match
    /// the sprite height units and divided back at the end. Example: sprite y 0.5 and height 40
    /// give 160; a button background of height 60 gives 160 - 10 - 30 = 120, so y becomes about
    /// 0.333. While the tutorial flag is set, the button is hidden instead.
    /// </summary>
    private void ActivateGiveupButton(bool isWantedBattle = false)
    {
        Transform giveupTr = _pageGo.transform.Find("Anchor/Battle/Bn_GiveUpBattle");
        if (TutorialGlobalData._dungeonBackBtnDisable) {
            giveupTr.gameObject.SetActive(false);
        }
        else {
            UISprite teamSprite = null;

            if (isWantedBattle) {
                teamSprite = _pageGo.transform.Find("Anchor/Battle_Turn_Wanted/User_Team/User_2/Sprite_Frame").GetComponent<UISprite>();
            } else if (_pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left").gameObject.activeInHierarchy) {
                teamSprite = _pageGo.transform.Find("Anchor/Battle/TeamInfo/TeamInfo_Left/Background").GetComponent<UISprite>();
            }

            float teamBgPos = teamSprite != null ? teamSprite.transform.position.y * 360 - teamSprite.height / 2f : 360;

            teamBgPos += -10 - giveupTr.Find("Background").GetComponent<UISprite>().height / 2f;

            Vector3 movePos = giveupTr.position;
            movePos.y = teamBgPos / 360f;
            giveupTr.position = movePos;
        }
    }

    /// <summary>
    /// Pauses on any state change, whatever the old and new states are, and holds the battle until
    /// RoundFxEndHandler resumes it.
    /// </summary>
    private void BattleStateChangeFeedBack(BtBaseState.Type oldState, BtBaseState.Type newState)
    {
        Pj1._battlePlayer._playOrder = BattlePlayer.PlayOrder.Pause;

    }

    private void RoundFxEndHandler()
    {
        // visualOnly is false, so the time scale is reset and then set to the normal or fast-play
        // value.
        SetPlayMode(!Pj1._battlePlayer._isBtManualPossible || GameData._userData._btPlayMode == UserData.BtPlayMode.Auto,
                GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay, false);
        Pj1._battlePlayer._playOrder = BattlePlayer.PlayOrder.Play;
        Pj1._battlePlayer.UnRegisterBattlePlayerStateChangeHandler(BattleStateChangeFeedBack);
    }

    /// <summary>
    /// Hides the page and drops pending delayed activations. The objects built by Init stay, so
    /// Activate can be called again; Uninit is the full teardown.
    /// </summary>
    public void Deactivate()
    {
		Util.RestorePlayTimeScale ();

		_isActive = false;
				
		_goActivateTimeDict.Clear ();

		_pageGo.SetActive (false);
    }

	public bool IsActive()
	{
		return _isActive;
	}

	public void Update()
    {
		float curTime = Time.time;

		// Check game object activate time
		List<GameObject> deletes = new List<GameObject>();
		foreach (KeyValuePair<GameObject, float> keyValue in _goActivateTimeDict) {
			GameObject obj = keyValue.Key;
			float targetTime = keyValue.Value;

			if(curTime >= targetTime) {
				obj.SetActive(true);
				deletes.Add(obj);
			}
		}

		foreach(GameObject obj in deletes) {
			_goActivateTimeDict.Remove(obj);
		}

		deletes.Clear ();

		// Update TurnOrder
		_turnOrderUiMgr.Update ();
    }

	/// <summary>
	/// A second registration for the same object keeps the earlier time: targets 5 then 3 leave 3,
	/// and 3 then 5 also leave 3.
	/// </summary>
	public void RegisterGameObjectActive(GameObject gameObject, float targetTime)
	{
		if (!_goActivateTimeDict.ContainsKey (gameObject)) {
			_goActivateTimeDict.Add (gameObject, targetTime);
		} else {
			_goActivateTimeDict [gameObject] = Mathf.Min (_goActivateTimeDict [gameObject], targetTime);
		}
	}

    /// <summary>
    /// Turns bracketed spans into yellow NGUI color tags. Brackets are doubled first so each
    /// original bracket becomes a distinct pair before the tag substitution. Example: "Deal [50]
    /// damage" becomes "Deal [[50]] damage", then "Deal [FFFF00]50]] damage", then "Deal
    /// [FFFF00]50[-] damage".
    /// </summary>
    public static string MakeNGUIColorText(string srcText)
    {
        string dstText = srcText;
        // NGUI "[" or "]" follow by "[" or "]" have problem
        dstText = dstText.Replace("[", "[[");
        dstText = dstText.Replace("]", "]]");
        // change [] to NGUI text's color OpenTag or CloseTag
        dstText = dstText.Replace("[[", "[FFFF00]");
        dstText = dstText.Replace("]]", "[-]");
        return dstText;
    }

    /// <summary>
    /// Fills a skill panel from the db_skill table. The hero thumbnail and the leader label are set
    /// only when those children exist; the name, icon and color-tagged description children are
    /// required. The icon sprite name is the skill code itself. The type string must be non-empty
    /// because its upper-cased first character decides whether the leader label shows (L).
    /// </summary>
    public static void SetSkillInfo(uint heroCode, uint skillCode, Transform skillInfoTr, bool alignSkillNameToCenter = false)
	{
        if (skillInfoTr.Find("Sprite_Hero") != null) {
            skillInfoTr.Find("Sprite_Hero").GetComponent<UISprite>().spriteName = Util.GetHeroThumbSpriteName(heroCode, false);
        }

        string type = TableData.GetStr ("db_skill", skillCode.ToString (), "type");
		string frontType = type.Substring (0, 1).ToUpper ();
        if (skillInfoTr.Find("Label_LeaderSkill") != null) {
            skillInfoTr.Find("Label_LeaderSkill").gameObject.SetActive(frontType == "L" ? true : false);
        }

        Transform skillNameTr = skillInfoTr.Find("Label_SkillName");
        Transform skillIconTr = skillInfoTr.Find("Sprite_SkillIcon");
        skillNameTr.GetComponent<UILabel>().text = TableData.GetStr("db_skill", skillCode.ToString(), "name");
        skillIconTr.GetComponent<UISprite>().spriteName = skillCode.ToString();
        skillInfoTr.Find("Label_SkillDesc").GetComponent<UILabel>().text = MakeNGUIColorText(TableData.GetStr("db_skill", skillCode.ToString(), "desc"));

        // Centers the name on x 0 and places the icon left of it, dividing widths by 360 to get
        // world units. Example: name width 180 and icon width 60 give name x -0.25 and icon x
        // -(260/360)/2, about -0.361, with 20 units of spacing counted in.
        if (alignSkillNameToCenter)
        {
            float skillWidth = skillNameTr.GetComponent<UILabel>().localSize.x;
            float logoWidth = skillIconTr.GetComponent<UISprite>().localSize.x;
            Vector3 skillStartPos = skillNameTr.transform.position;
            skillStartPos.x = -(skillWidth / 360) / 2;
            skillNameTr.transform.position = skillStartPos;

            Vector3 logoStartPos = skillIconTr.transform.position;
            logoStartPos.x = -((skillWidth + logoWidth + 20) / 360) / 2;
            skillIconTr.transform.position = logoStartPos;
        }
    }

    /// <summary>
    /// Updates the auto and speed button sprites and, unless visualOnly, the time scale: reset,
    /// then the normal scale, then the fast scale when isAuto and isX5 are both true. The x5 button
    /// is shown only in auto mode; in manual mode isX5 has no effect.
    /// </summary>
    public void SetPlayMode(bool isAuto, bool isX5, bool visualOnly = false)
    {
        if (visualOnly == false)
        {
            Util.RestorePlayTimeScale();
        }
        string autoSpriteName = "btn_auto";

        if (visualOnly == false)
        {
            Util.SetPlayTimeScale((float)BattleSetting.kNormalPlayTimeScale);
        }

        if (isAuto)
        {
            string x5SpriteName = "btn_speed_on";
            if (isX5)
            {
                if (visualOnly == false)
                {
                    Util.SetPlayTimeScale((float)BattleSetting.kAutoFastPlayTimeScale);
                }
            }
            else
            {
                x5SpriteName = "btn_speed_off";
            }

            _pageGo.transform.Find("Anchor/Battle/Bn_BtPlay_x5").gameObject.SetActive(true);
            _pageGo.transform.Find("Anchor/Battle/Bn_BtPlay_x5/sprite_btn_001").GetComponent<UISprite>().spriteName = x5SpriteName;

        }
        else
        {
            autoSpriteName = "btn_hand";

            _pageGo.transform.Find("Anchor/Battle/Bn_BtPlay_x5").gameObject.SetActive(false);
        }

        _pageGo.transform.Find("Anchor/Battle/Bn_BtPlay_Auto/sprite_btn_001").GetComponent<UISprite>().spriteName = autoSpriteName;
    }

    /// <summary>
    /// Splits a comma-separated id list into at most seven unsigned values, stopping once seven are
    /// read. Example: "4,9,2" gives [4, 9, 2]. A trailing comma ends the loop with nothing added,
    /// but an empty segment such as in "4,,9" reaches Convert.ToUInt32, which throws on non-numeric
    /// text.
    /// </summary>
    public static List<uint> ComposeTurnOrderIIdList(string iidListStr)
	{
		List<uint> iidList = new List<uint>();
		
		while (iidListStr.Length > 0) {
			int commaPos = iidListStr.IndexOf(",");

			string iidStr;
			if (commaPos == -1) {
				iidStr = iidListStr;
				iidListStr = string.Empty;
			} else {
				iidStr = iidListStr.Substring (0, commaPos);
				iidListStr = iidListStr.Substring (commaPos + 1);
			}
			
			iidList.Add (Convert.ToUInt32 (iidStr));
			if(iidList.Count == 7){
				break;
			}
		}
		return iidList;
	}
	
	public void ApplyActionOrder(string iidListStr)
	{
		_actionOrderTr.gameObject.SetActive (true);

		List<uint> iidList = ComposeTurnOrderIIdList (iidListStr);
		// The turn-order display expects exactly seven ids; shorter strings fail this check.
		Util.Assert (iidList.Count == 7, string.Empty);
		_turnOrderUiMgr.ApplyNewTurnOrder(iidList);
	}

	/// <summary>
	/// Dispatches by the clicked object's name. The auto toggle works only when manual play is
	/// possible, and the speed toggle is ignored during the Prepare state; both save the new mode
	/// through OptionConfig.
	/// </summary>
	public void OnClick(GameObject uiObj)
    {
		if (!IsActive ())
			return;

        switch (uiObj.name)
        {
            case "Bn_BtPlay_Auto":
                if (Pj1._battlePlayer._isBtManualPossible)
                {
                    if (GameData._userData._btPlayMode == UserData.BtPlayMode.Auto)
                    {
                        GameData._userData._btPlayMode = UserData.BtPlayMode.Manual;
                    }
                    else
                    {
                        GameData._userData._btPlayMode = UserData.BtPlayMode.Auto;
                    }
					SetPlayMode(!Pj1._battlePlayer._isBtManualPossible || GameData._userData._btPlayMode == UserData.BtPlayMode.Auto,
                                GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay);
                    OptionConfig.SetBattlePlay((int)GameData._userData._btPlayMode, (int)GameData._userData._btAutoMode);
                }
                break;
            case "Bn_BtPlay_x5":
                if (Pj1._battlePlayer._curState.GetStateType() != BtBaseState.Type.Prepare)
                {
                    if (GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay)
                    {
                        GameData._userData._btAutoMode = UserData.BtAutoMode.X1;
                    }
                    else
                    {
                        GameData._userData._btAutoMode = UserData.BtAutoMode.FastPlay;
                    }
                    bool isAuto = !Pj1._battlePlayer._isBtManualPossible || GameData._userData._btPlayMode == UserData.BtPlayMode.Auto;
                    SetPlayMode(isAuto, GameData._userData._btAutoMode == UserData.BtAutoMode.FastPlay);
                    OptionConfig.SetBattlePlay((int)GameData._userData._btPlayMode, (int)GameData._userData._btAutoMode);
                }
                break;
            case "Bn_GiveUpBattle":
                // Give-up is accepted only while a Turn state is playing. The battle is paused
                // first; for an expedition battle no box opens, so nothing here resumes it.
                if (Pj1._battlePlayer._curState != null && Pj1._battlePlayer._curState.GetStateType() == BtBaseState.Type.Turn
									&& Pj1._battlePlayer._playOrder == BattlePlayer.PlayOrder.Play) {
                    Pj1._battlePlayer._playOrder = BattlePlayer.PlayOrder.Pause;

				    if(Pj1._battlePlayer._battleType != BattlePlayer.BattleType.ExpeditionBattle) {
				        CommonUi._basicMsgBox.Activate(OnMsgBoxResult, kGiveupMsgIndex, null, null, "GiveUpBattle");
				    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles the give-up confirmation opened in OnClick, matched by the command string passed as
    /// customData02. Button02 sets the give-up flag; any other button resumes play.
    /// </summary>
    public void OnMsgBoxResult(BasicMsgBox.Button button, object customData01, object customData02)
    {
        string command = customData02 as string;
        if (command == "GiveUpBattle")
        {
            if (button == BasicMsgBox.Button.Button02)
            {
                Pj1._battlePlayer._isGiveup = true;
            }
            else
            {
                Pj1._battlePlayer._playOrder = BattlePlayer.PlayOrder.Play;
            }
        }
    }
}
