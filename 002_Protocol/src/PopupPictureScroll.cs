/*
 * Drives a horizontal scroll popup that lists hero pictures to pick from, with one slot per
 * distinct picture code and a count of its copies. Init caches the shared popup object and slot
 * sizes once. Active builds a fresh scroll list, copies the shared picture list minus the pictures
 * already in use, sorts it and fills the slots, and Deactive tears the scroll down again.
 * _addDrawDic maps each slot's picture id to its code for drawing, and _picCodeList keeps the
 * codes in slot order. When a slot is picked, the handler receives the picture, and the slot is
 * then removed if no copy is left or rebound to another copy with the same code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupPictureScroll
{
    // 콜백 델리게이트
    public delegate void OnClickHandler(PictureData.HeroPic pic);

    //----------------
    // [Variable]
    // 콜백핸들러
    OnClickHandler _onClickHandler = null;

    // 페이지가 Active 되었나
    bool _isActive = false;

    // Data
    uint _heroCode;
    /// <summary>
    /// Codes in the same order as the scroll slots, so an index here is the slot index that
    /// RemoveHero deletes.
    /// </summary>
    List<int> _picCodeList = new List<int>();                // 리스트에 올라온 그림 목록
    List<PictureData.HeroPic> _picDataList = new List<PictureData.HeroPic>(); // 전체 그림 리스트
    /// <summary>
    /// Holds the caller's list itself, so changes the caller makes to it show up the next time
    /// PicDataListUpdate runs.
    /// </summary>
    List<PictureData.HeroPic> _selectedPicList = new List<PictureData.HeroPic>();  // 이미 사용하고 있는 영웅

    // 추가한 그림 리스트
    Dictionary<int, int> _addDrawDic = new Dictionary<int, int>();

    // UI
    GameObject _pageGo;               // 페이지오브젝트
    GameObject _scrollGo;             // 스크롤오브젝트

    UIScrollView _scrollView;
    HtHorScrollList _picScroll;
    HtHorScrollListItem _select;

    float _interval;                  // 슬롯간 간격
    float _spriteWidth;               // 그림 크기

    //----------------
    // [Method]
    public PopupPictureScroll()
    {
    }

    // Init
    public void Init(OnClickHandler onClickHandler)
    {
        // Init must run before Active, because Active and Deactive use the objects and sizes
        // cached here; the popup starts hidden.
        _pageGo = CommonUi._popupHorScroll;
        _pageGo.SetActive(false);

        _onClickHandler = onClickHandler;

        // UI
        _scrollGo = _pageGo.transform.Find("Scroll/ScrollView").gameObject;
        _scrollView = _scrollGo.GetComponent<UIScrollView>();
        // 그림 기본사이즈
        _interval = CommonUi._picture.GetComponent<BoxCollider>().size.x;
        _spriteWidth = CommonUi._picture.transform.Find("Sprite_Bg").GetComponent<UISprite>().width;
    }

    // Uninit
    public void Uninit()
    {
        // 그림 정보
        _picDataList.Clear();
        _picDataList = null;

        // 보유리스트
        _picCodeList.Clear();
        _picCodeList = null;

        // 스크롤 삭제
        if (_picScroll != null)
        {
            _picScroll.Uninit();
            _picScroll = null;
        }

        _scrollView = null;
        _scrollGo = null;
        _pageGo = null;
    }

    // UI 액티브 여부
    public bool IsActive()
    {
        return _isActive;
    }

    // UI 액티브
    public void Active(uint heroCode, List<PictureData.HeroPic> selectedPicList = null)
    {
        // 기본 액티브
        _pageGo.SetActive(true);

        // 스크롤
        _picScroll = new HtHorScrollList();
        // A new scroll list is made on every open and released in Deactive; SelectCallBack handles
        // selections and ActiveScrollAttribute lays out each slot's prefab.
        _picScroll.Init(_scrollGo, null, null, SelectCallBack,
                        _interval, _spriteWidth, -1f, 0.2f, 5);
        _picScroll._activeScrollAttribute = ActiveScrollAttribute;

        // 변수 초기화
        _isActive = true;
        _heroCode = heroCode;
        _selectedPicList = selectedPicList;
        _picDataList.Clear();

        // At the picture tutorial step, two placeholder pictures (ids -1 and -2) are put at the
        // front of the shared list. The GetHeroPic checks keep repeated opens from inserting them
        // twice.
        if (Pj1._tutorialMgr != null &&
            TutorialGlobalData._outGame_Tutorial_Server_Step == (int)TutorialStep.Picture)
        {
            // 기본 그림을 임시로 추가
            PictureData.HeroPic pic = new PictureData.HeroPic();
            pic.id = "-1";
            pic.code = "101";

            // 기본 그림1 추가
            if (GameData._pictureData.GetHeroPic(-1) == null)
            {
                GameData._pictureData._heroPicList.Insert(0, pic);
            }

            // The second placeholder is made from a copy so that the first one keeps id -1;
            // because both go in at index 0, -2 ends up ahead of -1.
            pic = pic.Copy();
            pic.id = "-2";

            // 기본 그림2 추가
            if (GameData._pictureData.GetHeroPic(-2) == null)
            {
                GameData._pictureData._heroPicList.Insert(0, pic);
            }
        }

        // The steps run in order: filter, then sort, then build slots, so the first entry of each
        // code in sort order supplies that slot's id.
        PicDataListUpdate();

        // 정렬
        _picDataList.Sort(new ListSort(_heroCode));
        UpdateList();
    }

    // 스크롤 리스트 갱신
    void PicDataListUpdate()
    {
        _picDataList.Clear();

        for (int i = 0; i < GameData._pictureData._heroPicList.Count; ++i)
        {
            // Every entry whose id is not in _selectedPicList is kept, including several with the
            // same code, which GetCount counts later.
            PictureData.HeroPic pic = GameData._pictureData._heroPicList[i].Copy();

            bool exist = false;
            // 기존에 선택된 영웅이라면 추가 하지 않는다.
            if (_selectedPicList != null &&
                _selectedPicList.Count > 0)
            {
                for (int j = 0; j < _selectedPicList.Count; ++j)
                {
                    if (pic.id == _selectedPicList[j].id)
                    {
                        // 존재하면 넘어감
                        exist = true;
                        break;
                    }
                }
            }

            if (!exist) _picDataList.Add(pic);
        }
    }

    // 스크롤 리스트 프리팹 처리
    void ActiveScrollAttribute(HtHorScrollListItem item)
    {
        // Called by the scroll list for each slot; the slot id must already be a key in
        // _addDrawDic, set by InsertPicture or SelectCallBack, or the dictionary lookup throws.
        int id = Convert.ToInt32(item._id);
        GameObject go = item._go;
        go.SetActive(true);

        int code = _addDrawDic[id];
        UiUtil.SetPictureUI(go, code);

        go.transform.Find("Sprite_Select").gameObject.SetActive(false);

        Transform nameTrans = go.transform.Find("Label_Name");
        nameTrans.gameObject.SetActive(true);

        Transform countTrans = go.transform.FindChild("Count/Label_Count");
        // For example, three remaining copies of the code show as x3.
        countTrans.GetComponent<UILabel>().text = string.Format("x{0}", GetCount(code));
        countTrans.gameObject.SetActive(true);
    }

    // Update
    public void Update()
    {
        if (IsActive() == false) return;

        // 업데이트
        if (_picScroll != null)
            _picScroll.Update();
    }

    // UI 비활성화
    public void Deactive()
    {
        _isActive = false;

        if (_picScroll != null)
        {
            _picScroll.Uninit();
            _picScroll = null;
        }

        // Destroying a leftover SpringPanel stops any spring motion from carrying over into the
        // next Active.
        SpringPanel springPanel = _scrollGo.GetComponent<SpringPanel>();
        if (springPanel != null)
            UnityEngine.Object.Destroy(springPanel);

        _pageGo.SetActive(false);
        
        _addDrawDic.Clear();
    }

    // 초기화
    public void Clear()
    {
        _picDataList.Clear();
    }

    // 이벤트
    public void OnClick(GameObject uiObj)
    {
        // Nothing happens while hidden; only objects named Sprite or Bn_Scroll_Close close the
        // popup.
        if (IsActive() == false) return;

        // [스크롤 닫기]
        if (uiObj.name == "Sprite" ||
            uiObj.name == "Bn_Scroll_Close")
        {
            Deactive();
            return;
        }
    }

    // 리스트 갱신
    void UpdateList()
    {
        _picScroll.ClearItem();
        _picCodeList = new List<int>();    // 중복 추가 체크를 위한

        // Since _picDataList is already sorted, only the first entry of each code gets a slot;
        // sorted ids 7 and 4 that both have code 101 give one slot with id 7.
        for (int i = 0; i < _picDataList.Count; ++i)
        {
            if (_picCodeList.Contains(Convert.ToInt32(_picDataList[i].code)))
                continue;

            // 추가
            InsertPicture(_picDataList[i]);
        }

        // 스크롤 움직임 취소
        _picScroll.TweenCancle();
    }

    // 그림 추가
    void InsertPicture(PictureData.HeroPic pic)
    {
        int tempId = Convert.ToInt32(pic.id);
        int tempCode = Convert.ToInt32(pic.code);

        if (!_addDrawDic.ContainsKey(tempId))
        {
            _addDrawDic.Add(tempId, tempCode);
        }

        // 갱신 목록에서도 스크롤에서도 추가시키기
        HtHorScrollListItem _item = _picScroll.InsertItem(pic.id, CommonUi._picture,
                                                      "Sprite_Bg", null, false, 0f, true, null);
        // The code is appended right after the slot is inserted, so _picCodeList and the slot
        // order stay in step.
        _picCodeList.Add(Convert.ToInt32(pic.code));
    }

    void RemoveHero(int picCode)
    {
        int targetFocus = _picCodeList.IndexOf(picCode);
        _picCodeList.Remove(picCode);
        _picScroll.DeleteItem(targetFocus);
        _select = null;
    }

    /// <summary>
    /// Runs when the scroll list reports a selection; index is the position of the picked slot.
    /// </summary>
    void SelectCallBack(int index)
    {
        // 비활성화 이거나,
        if (_picScroll.GetSelectionIdx() == -1)
            return;

        // 이미 선택되었다면 추가 하지 않는다
        if (_select != null && _select == _picScroll.GetSelectionObj())
            return;

        // 타켓 포커스 갱신
        _select = _picScroll.GetSelectionObj();

        // 영웅 코드 사용
        int id = Convert.ToInt32(_select._id);
        // The picture is looked up in the shared list by the slot's id, not in _picDataList.
        PictureData.HeroPic pic = GameData._pictureData.GetHeroPic(id);

        // 핸들러 호출
        if (_onClickHandler != null)
            _onClickHandler(pic);

        // 스크롤이 활성화 되어 있다면
        if (_isActive == true)
        {
            // 데이터 목록 갱신
            PicDataListUpdate();

            // 보유 그림에서 제외할 것인지 체크하기
            int code = Convert.ToInt32(pic.code);
            // The handler may change the caller's selected list, so the data is rebuilt first and
            // the count reflects copies still free after the pick; when the count reaches zero,
            // that code's slot is removed.
            int count = GetCount(code);

            if (count == 0)
            {
                // 리스트에서 제외하기
                RemoveHero(code);
            }
            else
            {
                // 갯수만 갱신하기
                _picScroll.ClearSelection();
                _select = null;

                // The slot keeps its place but takes the id of another copy with the same code, so
                // the next pick resolves a copy that is still free.
                HtHorScrollListItem item = _picScroll._uiHeroList[index];

                // 그림아이디 다시 설정
                string tempPicId = string.Empty;
                // The loop keeps the last match, in shared-list order because _picDataList is not
                // re-sorted here; a count above zero guarantees a match, so tempPicId is set.
                for (int i = 0; i < _picDataList.Count; ++i)
                {
                    if (_picDataList[i].code == pic.code)
                    {
                        tempPicId = _picDataList[i].id;
                    }
                }

                // The old id is removed before the new one is added, because Dictionary.Add throws
                // on an existing key.
                _addDrawDic.Remove(id);

                _addDrawDic.Add(Convert.ToInt32(tempPicId), Convert.ToInt32(pic.code));

                item._id = tempPicId;
                // The GameObject is renamed to the scroll's name prefix plus the new id, so its
                // name matches the rebound id.
                item._buttonName = string.Format("{0}{1}", _picScroll.GetGoNamePrefix(), tempPicId);
                item._go.name = item._buttonName;

                ActiveScrollAttribute(item);
            }
        }
    }

    public int GetCount(int code)
    {
        // Counts entries in _picDataList whose code string equals the number in decimal, so the
        // result depends on the list from the last PicDataListUpdate.
        int count = 0;
        for (int i = 0; i < _picDataList.Count; ++i)
        {
            if (_picDataList[i].code == code.ToString())
                ++count;
        }

        return count;
    }

    //-------------------------------------------------------------------------
    // 나와 같은 사람, 나와 같지 않은 사람 1. 성급 내림차순 2. 이름 순 3. id 순
    class ListSort : IComparer<PictureData.HeroPic>
    {
        uint heroCode;
        public ListSort(uint _heroCode)
        {
            heroCode = _heroCode;
        }

        int IComparer<PictureData.HeroPic>.Compare(PictureData.HeroPic pic1, PictureData.HeroPic pic2)
        {
            int picCode1 = Convert.ToInt32(pic1.code);
            int picCode2 = Convert.ToInt32(pic2.code);

            bool isSamePerson1 = Util.GetHeroPersonCode(heroCode) == Util.GetHeroPersonCode((uint)picCode1);
            bool isSamePerson2 = Util.GetHeroPersonCode(heroCode) == Util.GetHeroPersonCode((uint)picCode2);

            int grade1 = Util.GetHeroGrade(picCode1);
            int grade2 = Util.GetHeroGrade(picCode2);

            string name1 = TableData.GetStr("db_hero", picCode1.ToString(), "name");
            string name2 = TableData.GetStr("db_hero", picCode2.ToString(), "name");

            // Negating CompareTo puts true before false, so pictures of the same person as
            // heroCode come first; grades are negated the same way for descending order. The two
            // tutorial placeholders share code 101, so they tie down to the id step, and -2 sorts
            // before -1.
            int re = -(isSamePerson1.CompareTo(isSamePerson2));
            if (re == 0)
            {
                re = -(grade1.CompareTo(grade2));

                if (re == 0)
                {
                    re = name1.CompareTo(name2);

                    if (re == 0)
                    {
                        int num1 = Convert.ToInt32(pic1.id);
                        int num2 = Convert.ToInt32(pic2.id);

                        re = num1.CompareTo(num2);
                    }
                }
            }

            return re;
        }
    }
}
