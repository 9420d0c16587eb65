/*
 * Runs a hero collection-book page. Init binds the page object and loads the "db_book" table. It
 * also sets up two vertical scroll lists: one of category buttons and one of hero thumbnails laid
 * out five per row. Active rebuilds the category list, which first selects the all-heroes entry
 * and fills the thumbnails; choosing another category refills the thumbnails from table rows whose
 * id matches. Update then draws one thumbnail texture per call, restarting from the first after
 * every refill. OnClick routes taps to category or thumbnail selection, Uninit releases every
 * reference, and Init must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using static Pj1;

public partial class HeroBook
{
    /// <summary>
    /// Fixed denominator shown on the all-heroes button, not derived from the table; with 12 heroes
    /// collected the button reads "12/93".
    /// </summary>
    public const int kTotalHeroCount = 93;

	private bool _isActive;

	// 텍스처 순차적 로딩 카운트
	private int _txur_drawIndex = 0;

	// 그림도감
	private BookPage _bookPage;
	/// <summary>
	/// Maps a hero button object to its picture data; RequestPictureInfo ignores clicks on objects
	/// that have no entry here.
	/// </summary>
	private Dictionary<GameObject, PictureData.HeroPic> _btnHeroPicInfoDic = new Dictionary<GameObject, PictureData.HeroPic>();

	private GameObject _pageGo;

	private VerticalScroll _contentScroll;
	private VerticalScroll _collectScroll;
	/// <summary>
	/// Currently highlighted category cell; SelectContent unhighlights it before switching, and
	/// Deactive drops it.
	/// </summary>
	private BookContentsCell _selectContent;
    private ScrollViewFeedBackComponent _scrollViewFeedBackCom;

	// 도감 테이블
	private Table	_heroBookTable = new Table();


	public HeroBook()
	{
	}
	
	public void Init(BookPage bookPage,
					 GameObject pageGo)
	{
		_bookPage = bookPage;
		
		_pageGo = pageGo;
		_pageGo.SetActive(true);
		
		GameObject collectScroll = _pageGo.transform.Find("CollectionList/ScrollView").gameObject;

		// Rows are string lists read by looking up a column position by name; rows sharing an "id"
		// form one category, and the same "hero_code" may recur across rows.
		_heroBookTable = TableData.GetTable("db_book");

		// 도감 카테고리 스크롤 매니저
		_contentScroll = new VerticalScroll();
		_contentScroll.Init(_pageGo.transform.Find("ContentsList/ScrollView").gameObject);

		// 도감 일러스트 스크롤 매니저
		_collectScroll = new VerticalScroll();
		_collectScroll.Init(collectScroll);
		_collectScroll.maxPerLine = 5;

        // The component is added only when no reference is held; Uninit clears the reference
        // without removing the component.
        if (_scrollViewFeedBackCom == null)
        {
            _scrollViewFeedBackCom = collectScroll.AddComponent<ScrollViewFeedBackComponent>();
            _scrollViewFeedBackCom.Init(collectScroll.GetComponent<UIScrollView>()
                , collectScroll.transform.FindChild("scroll_view_item_parent").gameObject);
        }
	}
	
	public void Uninit()
	{
        _scrollViewFeedBackCom = null;
		_contentScroll.Uninit();
		_collectScroll.Uninit();
		_selectContent = null;

		_contentScroll = null;
		_collectScroll = null;
		_bookPage = null;

		// Empties the button-to-picture map before the table reference is dropped.
		Clear();
		_heroBookTable = null;
		_pageGo = null;
	}

	public void Clear()
	{
		_btnHeroPicInfoDic.Clear();
	}

	public bool IsActive()
    {
		return _isActive;
    }

	public void SetActive(bool active)
	{
        _isActive = active;

		if (active)
			Active();
		else
			Deactive();
	}
	
	public void Active()
    {
		_isActive = true;

		// Rebuilding before the page is shown makes the counts match the current collection data
		// each time the page opens.
		HeroBookInfo();

		_pageGo.SetActive(true);
	}
	
	public void Deactive()
    {
		_isActive = false;
		_selectContent = null;

		_pageGo.SetActive(false);
	}

	public void Update()
	{
		if (IsActive() == false) return;

		// Loading one texture per call spreads the work over frames; once the index reaches the
		// item count, nothing is drawn until SelectContent resets it.
		if (_txur_drawIndex < _collectScroll.GetScrollDataCount())
        {
            BookThumbCell cell = _collectScroll.GetScrollData(_txur_drawIndex) as BookThumbCell;
            cell.DrawTexture();

            _txur_drawIndex++;
        }
	}

	public bool OnGameEvent(GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case GameEvent.HeroBasicInfoOutput:
			// The event is reported as handled whatever the reply contains; any other event
			// returns false so the caller can pass it on.
			ReceivePictureInfo(eventData as XmlDocument);
			return true;
		}

		return false;
	}

	public void OnClick(GameObject uiObj)
	{
		if (IsActive() == false) return;

		switch (uiObj.name)
		{
		// These tab buttons are accepted and ignored.
		case "Bn_Collection_Off":
		case "Bn_Achievement_Off":
			break;

		// Instantiated hero cells are recognised by their clone name and take the picture-request
		// path.
		case "HeroCell(Clone)":
			RequestPictureInfo(uiObj);
			break;

		default:
			// Any other object is compared against every item in both lists, and the loops do not
			// stop at a match.
			for (int i = 0; i < _contentScroll.GetScrollDataCount(); i++)
			{
				BookContentsCell cell = _contentScroll.GetScrollData(i) as BookContentsCell;

				if (_contentScroll.GetScrollData(i).GetGameObject() == uiObj &&
					cell != null)
				{
					SelectContent(cell);
				}
			}

			for (int i = 0; i < _collectScroll.GetScrollDataCount(); i++)
			{
				if (_collectScroll.GetScrollData(i).GetGameObject() == uiObj)
				{
					BookThumbCell cell = _collectScroll.GetScrollData(i) as BookThumbCell;

					if (cell != null)
					{
						SelectThumb(cell);
					}
				}
			}
			break;
		}
	}

	// 도감 정보
	private void HeroBookInfo()
	{
		_contentScroll.ClearItem(true);

		GameObject sampleContent = _contentScroll.GetScrollGo().transform.Find("Sample").gameObject;
		GameObject contentParent = _contentScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject;

		// 전체 콘텐츠 버튼 만들기
		BookContentsCell cell = new BookContentsCell();
		cell.Init(sampleContent, contentParent);
		cell.Name = TableData.GetStr("db_text_ui", "text_filter_all", "text");
		// Counts are padded to two digits, so 7 collected shows "07/93".
		cell.Count = string.Format("{0:00}/{1:00}", GameData._bookData.CollectedCount, kTotalHeroCount);
		// A null PageId marks the all-heroes entry; SelectContent then lists each distinct hero
		// once.
		cell.PageId = null;
		cell.Select = true;

		cell.Active();
		_contentScroll.AddItem(cell);

		// 처음에는 전체 콘텐츠로 띠우기
		SelectContent(cell);

		foreach (var info in _heroBookTable._rows)
		{
			List<string> heroBookData = info.Value;
			string id = heroBookData[_heroBookTable._colNames.IndexOf("id")];

			// 이미 있는 컨텐츠 패스
			bool pass = false;

			// Ids that already have a button are skipped, so each category gets one button, in
			// first-seen row order.
			for (int i = 0; i < _contentScroll.GetScrollDataCount(); i++)
			{
				BookContentsCell _cell = _contentScroll.GetScrollData(i) as BookContentsCell;
				if (id == _cell.PageId)
				{
					pass = true;
					break;
				}
			}

			if (pass) continue;

			string episode = heroBookData[_heroBookTable._colNames.IndexOf("episode")];

			// 카테고리 같은 캐릭터 코드들 모으기
			List<int> codeList = new List<int>();
			
			// A second pass gathers every hero code under this id; three rows sharing the id with
			// one collected hero give "01/03".
			foreach (var category in _heroBookTable._rows)
			{
				List<string> _data = category.Value;
				
				if (id == _data[_heroBookTable._colNames.IndexOf("id")])
				{
					// Convert.ToInt32 throws on a non-numeric hero_code.
					codeList.Add(Convert.ToInt32(_data[_heroBookTable._colNames.IndexOf("hero_code")]));
				}
			}

			int count = CollectedCount(codeList);

			string countString = string.Format("{0:00}/{1:00}", count, codeList.Count);

			// 도감 컨텐츠의 버튼 만들기
			BookContentsCell newCell = new BookContentsCell();
			newCell.Init(sampleContent, contentParent);
			newCell.Name = episode;
			newCell.Count = countString;
			newCell.PageId = id;
			newCell.Select = false;

			newCell.Active();
			
			_contentScroll.AddItem(newCell);
		}

		_contentScroll.DirectRepositioning();
	}

	// 컬렉션 된 칸 수
	private int CollectedCount(List<int> heroCodeList)
    {
		int cnt = 0;

		// A code listed twice is counted twice if collected.
		foreach (var info in heroCodeList)
        {
			if (CheckCollected(info))
            {
				cnt++;
			}
        }

		return cnt;
    }

	private void SelectContent(BookContentsCell selectContent)
	{
		if (_selectContent != null)
		{
			_selectContent.Select = false;
			_selectContent.Draw();
		}

		selectContent.Select = true;
		selectContent.Draw();
		_selectContent = selectContent;

		// The thumbnail list is rebuilt from scratch on every selection.
		_collectScroll.ClearItem(true);

		// 해당 컨텐츠에 속하는 캐릭터 모으기
		if (selectContent.PageId != null)
		{
			foreach (var info in _heroBookTable._rows)
			{
				List<string> _data = info.Value;

                // Each matching row adds its own thumbnail, so duplicate codes under one id appear
                // more than once.
                if (selectContent.PageId == _data[_heroBookTable._colNames.IndexOf("id")])
                {
                    string code = _data[_heroBookTable._colNames.IndexOf("hero_code")];
					
                    BookThumbCell newCell = new BookThumbCell();
                    newCell.Init(_collectScroll.GetScrollGo().transform.Find("Sample").gameObject,
								 _collectScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject);
                    newCell.PersonCode = code;
                    newCell.Grade = _data[_heroBookTable._colNames.IndexOf("hero_grade")];
                    newCell.Collected = CheckCollected(Convert.ToInt32(code));

                    newCell.Active();
                    _collectScroll.AddItem(newCell);
                }
			}
		}
		// 전체 콘텐츠일 때 캐릭터 코드로 한번씩만 모으기
		else
		{
			foreach (var info in _heroBookTable._rows)
			{
				List<string> _data = info.Value;


                string heroCode = _data[_heroBookTable._colNames.IndexOf("hero_code")];

                // 이미 있는 컬렉션 패스
                bool pass = false;

                // In the all view, the first row for each hero_code wins, and its grade is the one
                // shown.
                for (int i = 0; i < _collectScroll.GetScrollDataCount(); i++)
                {
                    BookThumbCell _cell = _collectScroll.GetScrollData(i) as BookThumbCell;
                    if (_cell.PersonCode == heroCode)
                    {
                        pass = true;
                        break;
                    }
                }

                if (pass) continue;

                BookThumbCell newCell = new BookThumbCell();
                newCell.Init(_collectScroll.GetScrollGo().transform.Find("Sample").gameObject,
							 _collectScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject);
				newCell.PersonCode = heroCode;
				newCell.Grade = _data[_heroBookTable._colNames.IndexOf("hero_grade")];
				newCell.Collected = CheckCollected(Convert.ToInt32(heroCode));
				
				newCell.Active();
				_collectScroll.AddItem(newCell);
			}
		}

		// Scrolls back to the start and lays out the new thumbnails at once.
		_collectScroll.SetScrollDefault();
		_collectScroll.DirectRepositioning();

		_pageGo.transform.Find("CollectionList/Label_Title").GetComponent<UILabel>().text = selectContent.Name;


		// 텍스처 로딩 카운트 초기화
		_txur_drawIndex = 0;
	}
	
	private bool CheckCollected(int code)
	{
		return GameData._bookData.IsCollected(code);
	}
}
