/*
 * Drives the hero-collection page of the book. When activated, it builds an episode list from the
 * player's collected-hero data and the hero collection table. Selecting an episode fills a second
 * scroll, five per line, with that episode's hero thumbnails, and Update loads their images one
 * per frame from an index that each selection resets. Clicks arrive through OnClick and server
 * replies through OnGameEvent; the claim button sends a prize request, and the reply marks the
 * episode acquired, reselects it and shows a gold popup. _rewardSend stops a second claim while
 * one is outstanding.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;


public class CollectedHero
{
	// Episode Scroll
	private bool					 _isActive;
	/// <summary>
	/// Index of the next thumbnail that Update will draw; SelectContent sets it back to 0.
	/// </summary>
	private int						 _txur_drawIndex;
	private BookPage				 _bookPage;
	private GameObject				 _pageGo;
	private VerticalScroll			 _contentScroll;
	private VerticalScroll			 _collectScroll;
	private	BookContentsCell		 _selectContent;
	/// <summary>
	/// Set when a prize request is sent and cleared when its reply event arrives.
	/// </summary>
	private bool					 _rewardSend;

	/// <summary>
	/// Hero collection table; each row links an episode id to a hero code and a grade.
	/// </summary>
	private Table 					 _heroBookTable								= new Table();
	private Dictionary<GameObject, XmlNode> _heroBookDic						= new Dictionary<GameObject, XmlNode>();
	private Dictionary<GameObject, PictureData.HeroPic> _btnHeroPicInfoDic		= new Dictionary<GameObject, PictureData.HeroPic>();
	private List<GameObject>		 _episodeGoList								= new List<GameObject>();
	private List<GameObject>		 _heroPicGoList								= new List<GameObject>();

	// Interface
	public void Init(BookPage bookPage, GameObject pageGo)
	{
		_bookPage					 = bookPage;
		_pageGo						 = pageGo;

		// The page stays hidden until Active builds its contents.
		_pageGo.SetActive(false);

		_heroBookTable				 = TableData.GetTable("db_book_hero_collection");

		// ScrollView
		_contentScroll								 = new VerticalScroll();
		_contentScroll.Init(_pageGo.transform.Find("ContentsList/ScrollView").gameObject);
		_collectScroll								 = new VerticalScroll();
		_collectScroll.Init(_pageGo.transform.Find("CollectionList/ScrollView").gameObject);
		// Thumbnails are laid out five to a row.
		_collectScroll.maxPerLine					 = 5;			


	}

	public void Uninit()
	{
		_contentScroll.Uninit();
		_collectScroll.Uninit();

		_selectContent								 = null;

		_contentScroll								 = null;
		_collectScroll								 = null;

		// Clear runs after both scrolls are shut down and destroys the objects still held in the
		// lists.
		Clear();

		_pageGo										 = null;

	}

	public void Clear() 
	{ 
		foreach (GameObject go in _heroPicGoList)
		{
			GameObject.Destroy(go);
		}
		_heroPicGoList.Clear(); 
		foreach (GameObject go in _episodeGoList)
		{
			GameObject.Destroy(go);
		}
		_episodeGoList.Clear();

		_heroBookDic.Clear();
		_btnHeroPicInfoDic.Clear();
	}

	public bool IsActive() {return _isActive;}

	public void SetActive(bool active)
	{
		_isActive				= active;

		// Active and Deactive also set _isActive, so this assignment repeats theirs.
		if (active) {Active(); } else {Deactive();}
	}

	/// <summary>
	/// Rebuilds the episode list each time the page is shown, so the counters follow the current
	/// collection.
	/// </summary>
	public void Active() 
	{
		_isActive								 = true;

		CollectedHeroInfo();

		_pageGo.SetActive(true);
	}

	public void Deactive() 
	{ 
		_isActive								 = false;

		// With the selection dropped, the next Active starts by selecting the first episode again.
		_selectContent							 = null;

		_pageGo.SetActive(false);
	}

	public void Update()
	{
		if (!IsActive()) { return; }
		// One thumbnail per frame: with 20 thumbnails, the images finish loading 20 frames after a
		// selection.
		if (_txur_drawIndex < _collectScroll.GetScrollDataCount())
		{
			BookThumbCell cell					 = _collectScroll.GetScrollData(_txur_drawIndex) as BookThumbCell;
			cell.DrawTexture();
			_txur_drawIndex++;
		}
	}

	// Event
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
			
		case Pj1.GameEvent.HeroBookPrizeOutput:
			// The flag is cleared before the reply is read, so the claim button works again
			// whatever the result.
			_rewardSend							= false;
			RecievePrize(eventData as XmlDocument);
			return true;
		case Pj1.GameEvent.HeroBasicInfoOutput:
			ReceivePictureInfo(eventData as XmlDocument);
			return true;
		}
		return false;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive()) { return; }
		switch(uiObj.name)
		{
		case "Bn_Collection_Off":
		case "Bn_Achievement_Off":
			break;

		case "Bn_Collected_Reward":
			// A claim is ignored while the waiting popup is up or while an earlier claim has no
			// reply yet.
			if (CommonUi._waitingPopup.activeSelf)
				break;

			if (_rewardSend == true)
				break;

			if (_selectContent != null)
			{
				// The flag is set before sending, so repeat clicks before the reply are dropped.
				_rewardSend = true;
				RequestPrize(_selectContent.PageId);
			}
			else 
			{ 
				Util.Assert(false, "Don't selected content");
			}
			break;

		case "Bn_Content_Reward":
			break;

		case "HeroCell(Clone)":
			RequestPictureInfo(uiObj);
			break;

		default:
			{
				// Any other click is matched against the cells of both scrolls: an episode cell
				// selects that episode, and a thumbnail cell opens its hero tooltip.
				for (int i = 0; i < _contentScroll.GetScrollDataCount(); i++)
				{
					if (_contentScroll.GetScrollData(i).GetGameObject() == uiObj)
					{
						BookContentsCell content		 = _contentScroll.GetScrollData(i) as BookContentsCell;
						if (content != null)
						{
							SelectContent(content);
						}
					}
				}

				for (int i = 0; i < _collectScroll.GetScrollDataCount(); i++)
				{
					if (_collectScroll.GetScrollData(i).GetGameObject() == uiObj)
					{
						BookThumbCell thumb				= _collectScroll.GetScrollData(i) as BookThumbCell;
						if (thumb != null)
						{
							SelectThumb(thumb);
						}
					}
				}
			}
			break;
		}
	}

	// Function
	private void CollectedHeroInfo()
	{
		// Clear
		_contentScroll.ClearItem(true);

		// New episode cells are cloned from the scroll's "Sample" object and parented under
		// "scroll_view_item_parent".
		GameObject buttonOff							 = _contentScroll.GetScrollGo().transform.Find("Sample").gameObject;
		GameObject pos									 = _contentScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject;

		Dictionary<string, Dictionary<string, int>> collectedList = GameData._bookData.GetCollectedHeroInEpisode();
		// The enumerator is advanced once per entry, so the loop visits each episode id once.
		Dictionary<string, Dictionary<string, int>>.Enumerator it = collectedList.GetEnumerator();

 		for	(int i = 0; i < collectedList.Count; i++)
		{
			it.MoveNext();
			string id								= it.Current.Key;
			bool acquired							=(GameData._bookData.GetCollectedEpisodeInfo(id, "prize_acquired") == 1);
			int prizeGold							 = GameData._bookData.GetCollectedEpisodeInfo(id, "prize_gold");

			List<int> heroCodeList					 = new List<int>();
			string titleName						 = TableData.GetStr("db_book_hero_collection_info", id, "episode");

			// Same table pk
			foreach (KeyValuePair< string, List<string> > kv in _heroBookTable._rows)
			{
				List<string> rowData				 = kv.Value;
				if (id == rowData[_heroBookTable._colNames.IndexOf("id")])
				{
					heroCodeList.Add(System.Convert.ToInt32(rowData[_heroBookTable._colNames.IndexOf("hero_code")]));
				}	
			}

			// Episodes with no title in the info table are left out of the list.
			if (titleName != string.Empty)
			{
				int collectedCount					 = CollectedCount(heroCodeList);
				bool complete						 = collectedCount == heroCodeList.Count;
				// Both numbers are padded to two digits, so 3 of 12 heroes gives "03/12". An
				// episode is complete only when all its heroes are collected.
				string counter						 = string.Format("{0:00}/{1:00}", collectedCount, heroCodeList.Count);
				BookContentsCell content			 = new BookContentsCell();
				content.Init(buttonOff, pos);
				content.Name						 = titleName; // titleName
				content.Count						 = counter;
				content.PageId						 = id; //pagenum
				content.Complete					 = complete; // complete
				content.Acquired					 = acquired;
				content.Active();
				_contentScroll.AddItem(content);

			}

		}
		_contentScroll.Repositioning();
		// The first episode cell is selected after layout, which fills the thumbnail scroll.
		SelectContent(_contentScroll.GetScrollData(0) as BookContentsCell);
	}

	private bool IsCompleteCollection(GameObject episodeGo)
	{
		XmlNodeList nodeList						 = _heroBookDic[episodeGo].SelectNodes("hero");
		return false;
	}

	/// <summary>
	/// Counts the codes in the list that the book data reports as collected; a duplicate code is
	/// counted each time it appears.
	/// </summary>
	private int CollectedCount(List<int> heroCodeList)
	{
		int count									 = 0;
		foreach(int code in heroCodeList)
		{
			if (CheckCollected(code)) { count++; }
		}

		return count;
	}

	private void RefreshHeroBookInfo()
	{
		 
		for (int i = 0; i < _episodeGoList.Count; i++)
		{
			string prizeAcquired					 = _heroBookDic[_episodeGoList[i]].Attributes["prize_acquired"].Value;
			bool isComplete							 = IsCompleteCollection(_episodeGoList[i]);
			// Reward button
			_episodeGoList[i].transform.Find("Bn_Content_Reward").gameObject.SetActive(IsCompleteCollection(_episodeGoList[i]) && prizeAcquired == "0");

			// Complete sprite
			if (isComplete && prizeAcquired == "1")
			{
				_episodeGoList[i].transform.Find("Sprite_Completed").gameObject.SetActive(true);
			}
			else
			{
				_episodeGoList[i].transform.Find("Sprite_Completed").gameObject.SetActive(false);
			}
		}
	}

	private void SelectContent(BookContentsCell selectContent)
	{
		// The previous selection is unhighlighted and redrawn before the new one is highlighted.
		if (_selectContent != null) 
		{	
			_selectContent.Select					 = false;
			_selectContent.Draw();
		}

		selectContent.Select						 = true;
		selectContent.Draw();
		_selectContent								 = selectContent;
		
		// The thumbnail scroll is emptied and rebuilt on every selection.
		_collectScroll.ClearItem(true);
		// An episode id takes its heroes from the collection table; a null id instead lists every
		// hero in the hero table.
		if (selectContent.PageId != null)
		{
			foreach (KeyValuePair< string, List<string> > kv in _heroBookTable._rows)
			{
				List<string> rowData				 = kv.Value;
				
				if (selectContent.PageId == rowData[_heroBookTable._colNames.IndexOf("id")])
				{
					string heroCode				 = rowData[_heroBookTable._colNames.IndexOf("hero_code")];
					BookThumbCell thumb			 = new BookThumbCell();
					thumb.Init(_collectScroll.GetScrollGo().transform.Find("Sample").gameObject,
					           _collectScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject);
					thumb.PersonCode				 = heroCode;
					thumb.Grade					 = rowData[_heroBookTable._colNames.IndexOf("hero_grade")];
					thumb.Collected				 = CheckCollected(System.Convert.ToInt32(heroCode));
					thumb.Active();
					_collectScroll.AddItem(thumb);
				}	
			}
		}
		else
		{
			Table heroTable				 = TableData.GetTable("db_hero");

			foreach (KeyValuePair< string, List<string> > kv in heroTable._rows)
			{
				List<string> rowData					 = kv.Value;
			
				string personCode						 = rowData[heroTable._colNames.IndexOf("person_code")];
			
				bool alreadyAddThumb					 = false;

				// The hero table can hold several rows per person code. A linear scan of the cells
				// already added keeps only the first row, with that row's grade.
				for (int i = 0; i < _collectScroll.GetScrollDataCount(); i++)
				{
					BookThumbCell thumb					 = _collectScroll.GetScrollData(i) as BookThumbCell;
					if (thumb.PersonCode == personCode)
					{
						alreadyAddThumb					 = true;
						break;
					}
				}
				if(alreadyAddThumb) {continue;}

				BookThumbCell newThumb					 = new BookThumbCell();

				newThumb.Init(_collectScroll.GetScrollGo().transform.Find("Sample").gameObject,
				           			_collectScroll.GetScrollGo().transform.Find("scroll_view_item_parent").gameObject);

				newThumb.PersonCode						 = personCode;
				newThumb.Grade							 = rowData[heroTable._colNames.IndexOf("grade")];
				newThumb.Collected						 = CheckCollected(System.Convert.ToInt32(personCode));
				newThumb.Active();

				_collectScroll.AddItem(newThumb);

			}
		}

		_collectScroll.Repositioning();
	
		_pageGo.transform.Find("CollectionList/Label_Contents").GetComponent<UILabel>().text = TableData.GetStr("db_book_hero_collection_info", selectContent.PageId, "text");
		_pageGo.transform.Find("CollectionList/Reward/Label").GetComponent<UILabel>().text
				= Util.GetComma(GameData._bookData.GetCollectedEpisodeInfo(selectContent.PageId, "prize_gold"));

		// The claim button appears only for a complete, unclaimed episode, and the disabled button
		// only for an incomplete one, so a claimed episode shows neither.
		_pageGo.transform.Find("CollectionList/Reward/Bn_Collected_Reward").gameObject.SetActive(selectContent.Complete && !selectContent.Acquired);
		_pageGo.transform.Find("CollectionList/Reward/Bn_Collected_Reward_Disable").gameObject.SetActive(!selectContent.Complete);
		
		_pageGo.transform.Find("CollectionList/Label_Title").GetComponent<UILabel>().text		 = selectContent.Name;

		// Restarting at 0 makes Update draw the new thumbnails from the first one.
		_txur_drawIndex							 = 0;
	}


		


	private bool CheckCollected(int code)
	{
		return GameData._bookData.IsCollected(code);
	}

	private void SelectThumb(BookThumbCell selectThumb)
	{
		// Uses the same letter-to-digit mapping as the thumbnail cell, except that an unknown
		// grade leaves 0 here. For example, "S" gives 6 and hero code "12306" for person "123".
		int grade									 = 0;

		switch(selectThumb.Grade)
		{
		case "E": grade								= 1; break;
		case "D": grade								= 2; break;
		case "C": grade								= 3; break;
		case "B": grade								= 4; break;
		case "A": grade								= 5; break;
		case "S": grade								= 6; break;
		case "SS":grade								= 7; break;
		}

		string heroCode								 = string.Format("{0}0{1}", selectThumb.PersonCode, grade);

		// Any open tooltip is cleared before the new one is created at the origin of the tooltip
		// anchor.
		CommonUi.TooltipClear();
		CommonTooltip comm							 = new CommonTooltip();
		comm.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, Vector3.zero, true, true);
		comm.SetFramePictureInfo(new CommonPictureInfo(), null, heroCode);
	}

	private void RequestPrize(string pageId)
	{
		// The reply arrives later as HeroBookPrizeOutput and is handled by RecievePrize.
		Pj1.RequestWww("herobook_page_prize", Protocol.HeroBookPrize.MakeInput(pageId), true);
	}

	private void RecievePrize(XmlDocument outputDoc)
	{
		XmlNode mapNode									= outputDoc.DocumentElement;
		string result									= mapNode["result"].FirstChild.Value;
		// Any other result leaves the page unchanged.
		if (result == "success")
		{
			XmlNode prize							 = mapNode["herobook_page_prize"];
			XmlNode pageNode						 = prize["page"];
			// Update complete info
			for (int i = 0; i < _contentScroll.GetScrollDataCount(); i++)
			{
				BookContentsCell content			 = _contentScroll.GetScrollData(i) as BookContentsCell;
				// The cell whose id matches the returned page is marked complete and acquired,
				// then reselected so the claim button hides.
				if (content.PageId == pageNode.Attributes["id"].Value)
				{
					content.Complete				 = true;
					content.Acquired				 = true;
					content.Draw();
					SelectContent(content);
					break;
				}
			}

			// Pop up Prize
			CommonPrize p							 = new CommonPrize();
			p.Type									 = CommonPrize.CommonType.Gold;
			// The popup shows the gold amount the server returned for that page.
			int goldCount							 = System.Convert.ToInt32(pageNode.Attributes["prize_gold"].Value);
			p.AddParam(CommonPrize.ParamType.count, goldCount);
			List<CommonPrize> prizeList				 = new List<CommonPrize>();
			prizeList.Add(p);
			Pj1._popupPrizeAcquire.SetPopupType(p.Type);
			Pj1._popupPrizeAcquire.Active(prizeList, null);
		}
	}
	private void RequestPictureInfo(GameObject obj)
	{
		// Only objects that have an entry in the picture dictionary open a tooltip.
		if (!_btnHeroPicInfoDic.ContainsKey(obj))
			return;

		// An existing picture tooltip is cleared before a new one opens at the book's left
		// position.
		if (_bookPage.GetUIObject().transform.Find("Anchor/Tooltips/PictureInfo") != null)
			CommonUi.TooltipClear();

		Vector3 pos									 = CommonUi._bookLeftPos;
		CommonTooltip comm								 = new CommonTooltip();
		comm.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, pos, true, true);
		comm.SetFramePictureInfo(new CommonPictureInfo(), null, _btnHeroPicInfoDic[obj]);
	}

	private void ReceivePictureInfo(XmlDocument outputDoc)
	{
		XmlNode mapNode = outputDoc.DocumentElement;
		string result = mapNode["result"].FirstChild.Value;

		if (result == "success")
		{
			XmlNode heroNode						 = mapNode["hero"];
			Vector3 pos								 = CommonUi._bookLeftPos;

			CommonTooltip comm						 = new CommonTooltip();
			comm.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, pos, true, true);
		}

	}



	private void OnMsgBoxHandler(BasicMsgBox.Button btn, object data1, object data2)
	{
	}
	
}
