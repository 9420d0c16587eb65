/*
 * Runs the friend-search tab of a friends page. It shows recommended players when the tab opens
 * and lets the user search by name, listing server results in a virtual vertical scroll. Init
 * locates the tab inside the FriendsPage's page object and sets up the VerticalScroll. SetActive
 * shows or hides the tab, flips the tab buttons, and on activation requests the recommendation
 * list. Server output arrives through OnGameEvent and is turned into scroll cells by
 * FriendsListView. FriendSearch weighs each input character by its category and the current
 * language, and only sends the find request when the weight is between 4 and 16. Update and
 * LateUpdate forward to the scroll and must be called by the owner.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class FriendsFind
{
	/// <summary>
	/// Limits in the weighted units counted by FriendSearch, where letters count 1 and accepted
	/// CJK, kana or Hangul characters count 2; 16 therefore allows 16 letters or 8 two-unit
	/// characters.
	/// </summary>
	const int kUsernameMinByte = 4;
	const int kUsernameMaxByte = 16;

    /// <summary>
    /// Checked only by OnClick; OnGameEvent fills the list whether or not the tab is active.
    /// </summary>
    private bool                    _isActive;
	private GameObject              _tabGo                  = null;
	private GameObject              _friendScrollGo         = null;
	private FriendsPage		        _friendsPage          	= null;
	VerticalScroll                  _friendScroll			= null;
    private UIInput                 _input;

	public void Init(FriendsPage friendsPage)
	{
		_friendsPage = friendsPage;
		_tabGo = _friendsPage._pageGo.transform.Find("Anchor/Tab_FriendFind").gameObject;
		_tabGo.SetActive(false);
		
		_friendScrollGo = _tabGo.transform.Find("FriendsList/ScrollView").gameObject;
		_friendScroll = new VerticalScroll();
		_friendScroll.Init(_friendScrollGo);

        _input = _tabGo.transform.Find("Bn_Input").GetComponent<UIInput>();
        // The search box starts empty and is emptied again when recommendations are requested.
        _input.value = "";
	}
	
	public void Uninit()
	{
		_friendsPage = null;
		// The scroll is uninitialised before being dropped; Update and LateUpdate skip it once it
		// is null.
		_friendScroll.Uninit();
		_friendScroll = null;
        _tabGo = null;
	}
    
	public bool IsActive()
	{
		return _isActive;
	}
	
	/// <summary>
	/// Unlike calling Active or Deactive directly, this also switches the Bn_Find_On/Bn_Find_Off
	/// button pair to match.
	/// </summary>
	public void SetActive(bool isAct)
	{
		if (isAct)
		    Active();
		else
			Deactive();

		// 버튼 ON-OFF처리
		_friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_Find_On").gameObject.SetActive(isAct);
		_friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_Find_Off").gameObject.SetActive(!isAct);
	}
	
	//public
	//------

	public void Active()
	{
		_isActive = true;
		_tabGo.SetActive(_isActive);
		
		// Each activation requests a fresh recommendation list; the reply comes back as
		// FriendRecommendListOutput in OnGameEvent.
		Pj1.RequestWww("friend2_recommend_list", Protocol.FriendRecommendList.MakeInput(), true);
	}

	public void Deactive()
	{
        _isActive = false;
        _tabGo.SetActive(_isActive);
		// Cells are cleared on hide, so old results are not shown when the tab is reopened.
		_friendScroll.ClearItem(true);
	}
	
	public void Update()
	{
		if (_friendScroll != null)
		{
			_friendScroll.Update();
		}
	}
    /// <summary>
    /// x fps entry에서 호출시 오류발생 (가상스크롤 마지막 그리기 보장이 안됨)
    /// </summary>
	public void LateUpdate()
	{
		if (_friendScroll != null)
		{
			_friendScroll.LateUpdate();
		}
	}
	
	/// <summary>
	/// Returns true for the two outputs it handles and false otherwise. There is no active check,
	/// so a reply that arrives after the tab is hidden still fills the list.
	/// </summary>
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.FriendRecommendListOutput:
			// nodeName selects the child of the document's root element that holds the friend list
			// for that request type.
			FriendsListView(eventData as XmlDocument, "friend_recommend_list");
			return true;
		case Pj1.GameEvent.FriendFindOutput:
			FriendsListView(eventData as XmlDocument, "friend_find");
			return true;
		}
		return false;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		
		switch (uiObj.name)
		{
		case "Bn_Recommend_Friend":
			Pj1.RequestWww("friend2_recommend_list", Protocol.FriendRecommendList.MakeInput(), true);
            _input.value = "";
		    break;
		
		case "Bn_Search":
			FriendSearch();
			break;
		}
	}
    //--------
    //private	
    //--------
    /// <summary>
    /// 리스트에 친구 목록 삽입
    /// </summary>
    /// <param name="outputDoc"></param>
    /// <param name="nodeName"></param>
    private void FriendsListView(XmlDocument outputDoc, string nodeName)
    {
        // The list is cleared first, so each response replaces the previous results instead of
        // appending to them.
        _friendScroll.ClearItem(true);

        XmlNode root = outputDoc.DocumentElement;
        XmlNode list = root[nodeName];
        XmlNodeList frNodeList = list.SelectNodes("friend");
        foreach (XmlNode frNode in frNodeList)
        {
            Friend.FriendData fd = new Friend.FriendData();
            // Each listed attribute must be present on every friend node.
            fd._nid = frNode.Attributes["nid"].Value;
            fd._sid = frNode.Attributes["sid"].Value;
            fd._person_code = System.Convert.ToInt32(frNode.Attributes["person_code"].Value);
            fd._level = System.Convert.ToInt32(frNode.Attributes["level"].Value);
            fd._last_login_date = frNode.Attributes["last_login_date"].Value;

            // 리스트에 추가
            FriendFindListScrollCell frCell = new FriendFindListScrollCell();
            // Each cell is built from the sample item. Its click handler repositions the scroll
            // and its delete handler removes the cell from the scroll.
            GameObject sampleCell = _friendScrollGo.transform.Find("scroll_view_item_parent/Friend_Sample").gameObject;
            frCell.Init(_friendScrollGo, sampleCell, fd, new FriendFindListScrollCell.OnClickHandler(_friendScroll.Repositioning));
            frCell._onDelteHandler = (new FriendFindListScrollCell.OnDeleteHandler(_friendScroll.DeleteCell));
            _friendScroll.AddItem(frCell);
        }

        // Repositions only when there are items; the notice label is shown exactly when the result
        // is empty.
        if (frNodeList.Count > 0)
            _friendScroll.Repositioning();
        _tabGo.transform.Find("Label_Notice").gameObject.SetActive(frNodeList.Count == 0);
    }

    /// <summary>
    /// sid로 검색
    /// </summary>
    private void FriendSearch()
    {
        string s = _input.value;
        // A null or empty input does nothing, not even show the message box.
        if (s != null && s != string.Empty)
        {
            bool pass = true;

            int strLength = 0;

            // 입력된 스트링의 언어 파악 ( utf8 )
            // 기호(symbol)는 적용안됨
            char[] charArr = s.ToCharArray();
            // The loop stops early once pass becomes false, which only the Korean branch sets.
            for (int i = 0; i < charArr.Length && pass; ++i)
            {
                char sensing = charArr[i];
                UnicodeCategory sensedCategory = char.GetUnicodeCategory(sensing);
                switch (sensedCategory)
                { // .net framework - System.Globalization 참고 (enum UnicodeCategory)
                ////////////////////////////////
                // 1Byte - 알파벳 //
                ////////////////////////////////
                case UnicodeCategory.UppercaseLetter:
                // Upper and lower case letters weigh 1 in every language setting.
                case UnicodeCategory.LowercaseLetter:
                    {
                        ++strLength;
                    }
                    break;
                ///////////////////////////
                // 2Byte - 중] 한자(hanzi) //
                // 일본어 가타가나(katakana) //
                /////////////////////////
                default:
                    {
                        // Any other character is weighed by the current language setting. Under
                        // Chinese or Japanese, characters outside the accepted ranges add 0 and
                        // scanning continues. Languages not listed here add 0 for them as well.
                        OptionConfig.LanguageTextCodeStringIdx langIdx = (OptionConfig.LanguageTextCodeStringIdx)Pj1._languageIndex;
                        switch (langIdx)
                        {
                            // 중문
                            case OptionConfig.LanguageTextCodeStringIdx.zh_cn:
                            case OptionConfig.LanguageTextCodeStringIdx.zh_tw:
                                {
                                    // && binds tighter than ||, so this accepts either of the two
                                    // CJK ranges.
                                    if (GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End
                                        || GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End)
                                    {
                                        Util.Assert(sensedCategory == UnicodeCategory.OtherLetter, "");
                                        strLength += 2;
                                    }
                                }
                                break;
                                
                            // 일본어
                            case OptionConfig.LanguageTextCodeStringIdx.ja_jp:
                                {
                                    if (
                                        // 일본어의 경우 히라가나(hiragana) 출력가능 코드포인트( U+3041 ~ U+3096 + U+309D ~ U+309F)
                                        GlobalLanguageUnicode._Japan_Unicode_Hira_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._Japan_Unicode_Hira_End
                                        // 일본어의 경우 가타카나(katakana) 출력가능 코드포인트( U+30A1 ~ U+30F6 + U+30FD ~ U+30FF)
                                        || GlobalLanguageUnicode._Japan_Unicode_Kata_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._Japan_Unicode_Kata_End
                                        //중] 한자(hanzi)
                                        || GlobalLanguageUnicode._ChinaJapanKorea_Unicode_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_End
                                        || GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_Begin <= sensing
                                        && sensing <= GlobalLanguageUnicode._ChinaJapanKorea_Unicode_UpA_End
                                        )
                                    {
                                        Util.Assert(sensedCategory == UnicodeCategory.OtherLetter, "");
                                        strLength += 2;
                                    }
                                }
                                break;
                                
                            // 한글
                            case OptionConfig.LanguageTextCodeStringIdx.ko:
                                {
                                    // 한글(korean)
                                    if (
                                        // 한글 출력가능 코드포인트( U+AC00 ~ U+D7A3)
                                        Hangul._Hangul_Syllables_Begin <= sensing
                                        && sensing <= Hangul._Hangul_Syllables_End
                                        )
                                    {
                                        Util.Assert(sensedCategory == UnicodeCategory.OtherLetter, "");
                                        strLength += 2;
                                    }
                                    else
                                    {
                                        // Under Korean, a non-letter outside the syllable range
                                        // ends the scan, and the weight counted so far decides.
                                        // For example, "ab1" stops at '1' with weight 2, which is
                                        // below 4, so the message box is shown.
                                        pass = false;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                }
            }
            // Out-of-range weights show the ambiguous-username message instead of querying. "abc"
            // weighs 3, and nine Hangul syllables weigh 18; both are rejected.
            if (
                     (strLength < kUsernameMinByte) || (strLength > kUsernameMaxByte)
                )
            {
                CommonUi._basicMsgBox.Activate
                    (
                        null,
                        BasicMsgBox.TextIndex.AMBIGUOUS_USERNAME_REQUEST,
                        null,
                        null,
                        null,
                        BasicMsgBox.Icon.None,
                        null,
                        BasicMsgBox.Type.Basic
                    );
            }
            else
            {
                // The raw input string is sent; the reply arrives as FriendFindOutput and is
                // listed by FriendsListView.
                Pj1.RequestWww("friend2_find", Protocol.FriendFind.MakeInput(s), true);
            }
        }
    }
    /// <summary>
    /// 유닛인포 표시
    /// </summary>
    /// <param name="uiObj"></param>
   	void UnitInfoView(GameObject uiObj)
	{
        // Creates a tooltip under the page's Anchor/Tooltips object and fills its frame with a new
        // CommonUnit for the current user's nid.
        CommonTooltip dlg = new CommonTooltip();
        dlg.Init(_friendsPage._pageGo.transform.Find("Anchor/Tooltips").gameObject, CommonUi._tooltipRightPos, true, false);
        dlg.SetFrame(new CommonUnit(), GameData._userData._userNid, null, null, false, false, true);
     }
}
