/*
 * Shows the outcome of a played-back PvP battle and its rewards, and lets the user inspect or
 * befriend the opponent. The server's battle-end reply arrives as a game event and is written
 * straight into the shared popup (rank line, score change, prize list) and into the global hero,
 * user and friend data. Activate decides win or loss, then either plays the hero win animation
 * first or goes straight to the reward panel. Closing the reward panel deactivates this page and
 * the battle page and reactivates PvpPage. Opponent details for the labels, the tooltip and the
 * friend request are read from the pvp_battle_start/target node of the battle document.
 */
using System;
using System.Xml;
using UnityEngine;

public class PvpBattleResultPage
{
    private bool _isActive;

    private PvpPage _pvpPage;
    public DgResultHeroUi _heroResult;

    private CommonPrizeResultPage _pageObj;

    //Battle Result
    private PvpBattlePage.BattleType _battleType;
    private XmlDocument _battleDoc;

    public void Init(PvpPage pvpPage)
    {
        _pvpPage = pvpPage;

        _pageObj = new CommonPrizeResultPage();
        _pageObj.Init();

        // The popup sits one layer above the PvP page, and its Result_Win and Result_Lose children
        // sit one layer above the popup.
        NGUITools.SetLayer(_pageObj._popupGo, pvpPage.GetPageGo().layer + 1);
        NGUITools.SetLayer(_pageObj._popupGo.transform.Find("Result_Lose").gameObject, _pageObj._popupGo.layer + 1);
        NGUITools.SetLayer(_pageObj._popupGo.transform.Find("Result_Win").gameObject, _pageObj._popupGo.layer + 1);

        _heroResult = new DgResultHeroUi();

        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
        Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
    }

    public void Uninit()
    {
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
        Pj1._gameMgr.UnregisterGameEventHandler(this);
        _pvpPage = null;

        _pageObj.Uninit();
        _pageObj = null;

        _heroResult.Uninit();
        _heroResult = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Activate(PvpBattlePage.BattleType battleType, XmlDocument battleDoc)
    {
        _isActive = true;

        Util.RestorePlayTimeScale();

        _battleType = battleType;
        _battleDoc = battleDoc;

        XmlNode battleDocRoot = _battleDoc.DocumentElement;
        // The result text comes from the battle player's stored result node; any value other than
        // "win" counts as a loss.
        bool isWin = Pj1._battlePlayer._maunalBattle_BattleResultNode.SelectSingleNode("result").FirstChild.Value == "win";

        // When the document names a defender whose nid is the local user's, the stored result is
        // inverted so that isWin reflects the local user.
        if (battleDocRoot["defender"] != null)
        {
            if (battleDocRoot["defender"].Attributes["nid"].Value == GameData._userData._userNid)
                isWin = !isWin;
        }

        // A win first runs the hero result win animation, and the reward panel follows when
        // Bn_CloseResultWinPopup is clicked. A loss opens the reward panel at once.
        if(isWin)
        {
            _heroResult.Activate(_pvpPage.GetSelectTeam(), DgResultHeroUi.Battle.PvP, null, DgResultHeroUi.ANIMATION_STEP.WINANI);
        }
        else
        {
            ActiveReward(false);
        }
    }

    public void ActiveReward(bool isWin = true)
    {
        _isActive = true;

        _pvpPage.GetPageGo().SetActive(true);

        _pageObj.Activate();
        _pageObj._pvpGo.SetActive(true);

        XmlNode battleDocRoot = _battleDoc.DocumentElement;

        if (isWin)
        {
            _pageObj.ActiveResultTitle("Win");
        }
        else
        {
            _pageObj.ActiveResultTitle("Lose");
            Pj1._soundMgr.AddSound("evm_lose", false);
        }

        XmlNode target = battleDocRoot.SelectSingleNode("pvp_battle_start/target");
        int friendId = Convert.ToInt32(target.Attributes["user_id"].Value);

        // With level 12, the label becomes "Lv 12 " followed by the username.
        string username = string.Format("Lv {0} {1}", target.Attributes["level"].Value, target.Attributes["username"].Value);
        _pageObj._pvpGo.transform.Find("UserInfo/Label_UserName").GetComponent<UILabel>().text = username;
        // The friend request button shows only when the opponent is not already a friend.
        _pageObj._pvpGo.transform.Find("UserInfo/Bn_Friend_Ask").gameObject.SetActive(Friend.IsFriend(friendId) == false);

        //PersonCode
        string thumbSpriteName = Util.GetHeroThumbSpriteName(Convert.ToUInt32(target.Attributes["person_code"].Value), true);

        UITexture uiTexture = _pageObj._pvpGo.transform.Find("UserInfo/Sprite_Thumb").GetComponent<UITexture>();
        Util.SetHeroThumb(uiTexture, thumbSpriteName, UIDrawCall.Clipping.AlphaClip);

        // As in the ranking rows, only V 0.35 to 1.0 of the thumbnail texture is drawn.
        Rect rect = uiTexture.uvRect;
        rect.y = 0.35f;
        rect.height = 0.65f;
        uiTexture.uvRect = rect;
    }

    public void Deactivate()
    {
        _isActive = false;

        // Shutting down the battle page here releases the shared battle player while it is still
        // active.
        if(_pvpPage._pvpBattlePage.IsActive())
        {
            _pvpPage._pvpBattlePage.Deactivate();
        }

        // The friend button is reset to visible, so the next result starts from the default before
        // ActiveReward decides.
        _pageObj._pvpGo.transform.Find("UserInfo/Bn_Friend_Ask").gameObject.SetActive(true);
        _pageObj.Deactivate();

        CampMainPage campMainPage = Pj1._gameMgr._stageMgr._curStage._pageTable["CampMainPage"] as CampMainPage;
        campMainPage.SetVisibleAsBackground(true);
    }

    public void Update()
    {
        _heroResult.Update();
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        switch (gameEvent)
        {
            // The battle-end reply is handled whether or not this page is active, and is always
            // reported as consumed.
            case Pj1.GameEvent.PvpBattleEndOutput:
                ReiceveBattleEnd(eventData as XmlDocument);
                return true;

            case Pj1.GameEvent.FriendRequestOutput:
                // Friend request replies are taken only while the result is showing.
                if (IsActive() == false)
                    return false;

                ReiceveFriendAsk(eventData as XmlDocument);
                return true;
        }

        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        if (IsActive() == false)
            return;

        switch (uiObj.name)
        {
            case "Bn_CloseResultWinPopup":
                ActiveReward();
                break;

            case "Bn_CommonPrizeResultOk":
                Deactivate();
                _pvpPage.Activate();
                break;

            case "Bn_Info":
                TargetUnitView();
                break;

            case "Bn_Friend_Ask":
                RequestFriendAsk();
                break;
        }

        // Every click that passes the active check is also forwarded to the prize popup, including
        // the ones handled above.
        _pageObj.OnClick(uiObj);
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

    private void ReiceveBattleEnd(XmlDocument outputDoc)
    {
        XmlNode outputDocRoot = outputDoc.DocumentElement;

        XmlNodeList heroNodeList = outputDocRoot.SelectNodes("node_battle_end/battle_result/herolist/hero");

        // At most five heroes are updated: list entries past the fifth are ignored, and indexes
        // beyond a shorter list are skipped.
        for (int i = 0; i < 5; ++i)
        {
            if (i < heroNodeList.Count)
            {
                XmlNode heroNode = heroNodeList[i];

                uint uiid = Convert.ToUInt32(heroNode.Attributes["id"].Value);
                HeroData.Hero hero = GameData._heroData.GetHeroData(uiid);

                int hp = Convert.ToInt32(heroNode.Attributes["hp"].Value);
                int hpMax = Convert.ToInt32(heroNode.Attributes["hp_max"].Value);

                int assistPoint = 0;

                // Warriors and specialists take sp when it is present. Everyone else, or a warrior
                // without sp, takes mp, and having neither asserts and leaves the value at 0. The
                // chosen value is stored in _sp either way.
                if ((hero._classType == BattleSetting.kClassType_Warrior || hero._classType == BattleSetting.kClassType_Specialist) && heroNode.Attributes["sp"] != null)
                {
                    assistPoint = Convert.ToInt32(heroNode.Attributes["sp"].Value);
                }
                else
                {
                    if (heroNode.Attributes["mp"] != null)
                        assistPoint = Convert.ToInt32(heroNode.Attributes["mp"].Value);
                    else
                        Util.Assert(false, string.Empty);
                }

                int level = Convert.ToInt32(heroNode.Attributes["level"].Value);
                int getExp = Convert.ToInt32(heroNode.Attributes["get_exp"].Value);
                int exp = Convert.ToInt32(heroNode.Attributes["exp"].Value);
                int nextExp = Convert.ToInt32(heroNode.Attributes["next_exp"].Value);

                hero._hp = hp;
                hero._hpMax = hpMax;
                hero._sp = assistPoint;
                hero._level = level;
                hero._exp = exp;
                hero._nextExp = nextExp;
                hero._get_exp = getExp;
            }
        }

        XmlNode battleEndNode = outputDocRoot["pvp_battle_end"];

        int rank = Convert.ToInt32(battleEndNode["pvp_info"].Attributes["rank"].Value);

        string rankDiff = string.Empty;
        // An unranked previous state (0) or an unchanged rank shows "( - )". Otherwise the text
        // shows _curRank - rank with an arrow: going from 10 to 7 gives "3▲", and going from 10 to
        // 12 gives "-2▼".
        if (PvpData._curRank == 0)
        {
            rankDiff = "( - )";
        }
        else
        {
            if (rank < PvpData._curRank)
            {
                // The bracketed hex codes are NGUI colour tags; [ffffff] switches back to white
                // after the arrow.
                rankDiff = string.Format("( {0}[7cf010]▲[ffffff] )", PvpData._curRank - rank);
            }
            else if (rank > PvpData._curRank)
            {
                rankDiff = string.Format("( {0}[7cf010]▼[ffffff] )", PvpData._curRank - rank);
            }
            else
            {
                rankDiff = "( - )";
            }
        }

        string title_pvp_result = string.Format(TableData.GetStr("db_text_ui", "title_ranking_result", "text"), rank);
        string rankResult = string.Format("{0} {1}", title_pvp_result, rankDiff);
        _pageObj._pvpGo.transform.Find("Label_Rank").GetComponent<UILabel>().text = rankResult;

        XmlNodeList rewards = battleEndNode["prize"].ChildNodes;
        foreach (XmlNode reward in rewards)
        {
            switch (reward.Name)
            {
                // The score label shows the gain against the stored score, e.g. 1200 then 1250
                // shows 50, and the stored score then moves to the new value.
                case "pvp_score":
                    int score = Convert.ToInt32(reward.InnerText);
                    _pageObj._pvpGo.transform.Find("Label_Score").GetComponent<UILabel>().text = (score - PvpData._curScore).ToString();
                    PvpData._curScore = score;
                    break;

                // Silver and friend points each add a prize entry to the popup and are added to
                // the user's silver or friend point totals.
                case "silver":
                case "friend_point":
                    int amount = Convert.ToInt32(reward.InnerText);

                    if (reward.Name == "silver")
                    {
                        CommonPrize prize1 = new CommonPrize();
                        prize1.Type = CommonPrize.CommonType.Silver;
                        prize1.Param1 = amount;
                        _pageObj.AddPrizeData(prize1);

                        GameData._userData._silver += amount;
                    }
                    else if (reward.Name == "friend_point")
                    {
                        CommonPrize prize2 = new CommonPrize();
                        prize2.Type = CommonPrize.CommonType.Fpoint;
                        prize2.Param1 = amount;
                        _pageObj.AddPrizeData(prize2);

                        Friend._curFriendPoint += amount;
                    }
                    break;

                // Any other prize tag trips the assert and is skipped.
                default:
                    Util.Assert(false, string.Empty);
                    break;
            }
        }
    }

    private void TargetUnitView()
    {
        XmlNode battleDocRoot = _battleDoc.DocumentElement;

        XmlNode target = battleDocRoot.SelectSingleNode("pvp_battle_start/target");
        string friendId = target.Attributes["user_id"].Value;
        string friendName = target.Attributes["username"].Value;

        CommonUi.TooltipClear();

        // The layer offset is set before the tooltip is created, and the tooltip is placed under
        // the Tooltips object next to the popup.
        CommonUi._layerOffset = 1;
        CommonTooltip commoonTooltip = new CommonTooltip();
        commoonTooltip.Init(_pageObj._popupGo.transform.parent.Find("Tooltips").gameObject, CommonUi._tooltipCenterPos, true, false);
        commoonTooltip.SetFrame(new CommonUnit(), friendId, friendName, null, false, false, true);
    }

    private void RequestFriendAsk()
    {
        XmlNode battleDocRoot = _battleDoc.DocumentElement;

        XmlNode target = battleDocRoot.SelectSingleNode("pvp_battle_start/target");
        string friendId = target.Attributes["user_id"].Value;

        // The button is hidden right after sending, so it cannot be clicked again while this panel
        // shows; the reply returns as FriendRequestOutput.
        Pj1.RequestWww("friend2_request", Protocol.FriendRequest.MakeInput(friendId), true);
        _pageObj._pvpGo.transform.Find("UserInfo/Bn_Friend_Ask").gameObject.SetActive(false);
    }

    private void ReiceveFriendAsk(XmlDocument outputDoc)
    {
        XmlNode battleDocRoot = _battleDoc.DocumentElement;
        XmlNode target = battleDocRoot.SelectSingleNode("pvp_battle_start/target");

        string username = string.Format("Lv {0} {1}", target.Attributes["level"].Value, target.Attributes["username"].Value);

        XmlNode outputDocRoot = outputDoc.DocumentElement;
        string result = outputDocRoot["result"].FirstChild.Value;
        // A result containing already_request opens message box 22, and an exact "success" opens
        // box 44 with the "Lv n name" text; any other result shows nothing.
        if (result.Contains("already_request"))
        {
            CommonUi._basicMsgBox.Activate(null, 22);
        }
        else if (result == "success")
        {
            CommonUi._basicMsgBox.Activate(null, 44, new string[] { username });
        }
    }
};
