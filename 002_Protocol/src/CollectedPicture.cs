/*
 * Shows the player's hero pictures as a two-page book spread of twelve slots, named Picture_0 to
 * Picture_11. On activation it uses the cached picture list if one has been received; otherwise it
 * requests the list and draws when the list event arrives. Left and right buttons move between
 * spreads and redraw, and clicking a slot opens a picture tooltip on that slot's side of the
 * spread. The handlers registered in Init are removed in Uninit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CollectedPicture 
{
	private bool _isActive;
	/// <summary>
	/// One-based spread number; spread n shows list entries (n-1)*12 through (n-1)*12+11.
	/// </summary>
	private int _curPage						= 1;
	/// <summary>
	/// Slots per spread, used by paging, the page labels and the tooltip side.
	/// </summary>
	private int _maxNumPageInnerPic				= 12;
	private BookPage _bookPage;

	private GameObject _collectedPictureGo;

	private List<PictureData.HeroPic>	_heroPicList				 = new List<PictureData.HeroPic>();
	private PictureData.HeroPic _selectedHeroPic;

	public void Init(BookPage bookPage)
	{
		_bookPage					 = bookPage;
		_collectedPictureGo			 = _bookPage.GetUIObject().transform.Find("Anchor/Page_Picture").gameObject;

		// Once registered, clicks and game events reach this page even while it is inactive;
		// OnClick and parts of OnGameEvent check IsActive themselves.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}
	
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);

		_heroPicList = new List<PictureData.HeroPic>();
		_bookPage					 = null;
		_selectedHeroPic			 = null;
		GameObject.Destroy(_collectedPictureGo);
		_collectedPictureGo			 = null;
	}

	public bool IsActive() {return _isActive;}

	public void Active() 
	{ 
		_isActive = true;

		// Until the shared picture data reports it has been received, the list is requested and
		// drawing waits for HeroPicListOutput.
		if (!GameData._pictureData._isRecieved)
		{
			RequestHeroPicList();
		}
		else
		{
			_heroPicList					= GameData._pictureData._heroPicList;
			PictureView();
		}

	}

	public void Deactive() 
	{ 
		_isActive = false;
		_collectedPictureGo.SetActive(false);
	}

	// Event
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.HeroPicListOutput:
			// The list reference is refreshed even while inactive, but only an active page
			// redraws. The event is reported as not handled by returning false.
			_heroPicList					= GameData._pictureData._heroPicList;
			if (IsActive())
			{
				PictureView();
			}
			return false;
		case Pj1.GameEvent.HeroBasicInfoOutput:
			// Info replies are taken only while the page is active and after a slot has been
			// clicked.
			if (!IsActive() || _selectedHeroPic == null)
			{
				return false;
			}
			ReceivePictureInfo(eventData as XmlDocument);
			return true;
		case Pj1.GameEvent.HeroPicUseOutput:
			// After a picture is used, the list is requested again to refresh the slots.
			if (IsActive())
			{
				RequestHeroPicList();
			}
			return true;
		default: return false;
		}
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive()) { return; }
		switch(uiObj.name)
		{
		case "Bn_Left":			Previous();				break;
		case "Bn_Right":		Next();					break;

		case "HeroCell(Clone)":
			RequestPictureInfo(uiObj);
			break;
		default:
			// Any other object whose name contains "Picture_" is treated as a slot.
			if (uiObj.name.IndexOf("Picture_") >= 0)
			{
				RequestPictureInfo(uiObj);
			}
			break;
		}
	}

	// Function
	private void RequestHeroPicList()
	{
		Pj1.RequestWww("heropic2_list", Protocol.HeroPicList.MakeInput(), true);
	}

	private void RecieveHeroPicList(XmlDocument outputDoc)
	{
		XmlNode mapNode									= outputDoc.DocumentElement;
		string result									= mapNode["result"].FirstChild.Value;
		if (result == "success")
		{
			XmlNodeList nodeList						 = mapNode.SelectNodes("heropic_list/pic");
			for (int i = 0; i < nodeList.Count; i++)
			{
				XmlNode picNode							 = nodeList[i];
				PictureData.HeroPic heroPic				 = new PictureData.HeroPic();
				heroPic.id								 = picNode.Attributes["id"].Value;
				heroPic.code							 = picNode.Attributes["hero_code"].Value;
				heroPic.canCall							 = CheckCall(System.Convert.ToUInt32(heroPic.code));

				_heroPicList.Add(heroPic);
			}
		}
		else
		{
			Util.Assert(false, string.Empty);
		}

	}

	private bool CheckCall(uint code)
	{
		// Codes are compared after dividing by 100, so codes that differ only in the last two
		// digits count as the same hero; 12305 and 12307 both give 123.
		code /= 100;
		
		bool heroCall								 = false;

		foreach (HeroData.Hero heroData in GameData._heroData._regularHeroDataList)
		{
			// Returns false as soon as any owned hero, regular or irregular, matches. Otherwise it
			// returns true only if at least one owned hero was checked, so with no heroes it
			// returns false.
			if (heroData._code / 100 == code) { return false; } else { heroCall = true; }
		}
		foreach (HeroData.Hero heroData in GameData._heroData._irregularHeroDataList)
		{
			if (heroData._code / 100 == code) { return false; } else { heroCall = true; }
		}

		return heroCall;
	}

	private void Previous()
	{
		if (_curPage > 1)
			_curPage--;

		PictureView();
	}

	private void Next()
	{
		int pageMax									 = 1;
		// The spread count rounds up: 30 pictures give (30-1)/12+1 = 3, and 12 or fewer give 1.
		// Next stops at the last spread and always redraws.
		if (_heroPicList.Count > _maxNumPageInnerPic)
		{
			pageMax									 = (_heroPicList.Count - 1) / _maxNumPageInnerPic + 1;
		}

		if (_curPage < pageMax)
			_curPage++;

		PictureView();
	}

	private void PageTextView()
	{
		// Counts single pages of six slots: each full spread adds 2, and a partial spread adds 1,
		// plus 1 more if it fills past six. With 30 pictures, 30/12*2 = 4, the remainder 6 adds 1,
		// and 6 is not over 6, so there are 5 pages.
		int maxNumPage								 = _heroPicList.Count / _maxNumPageInnerPic * 2;

		if (_heroPicList.Count % _maxNumPageInnerPic > 0)
			maxNumPage++;

		if (_heroPicList.Count % _maxNumPageInnerPic > (_maxNumPageInnerPic / 2))
			maxNumPage++;

		// Spread n is labelled with pages 2n-1 and 2n, so spread 2 shows pages 3 and 4.
		int leftNumPage								 = _curPage * 2 - 1;
		int rightNumPage							 = _curPage * 2;

		_collectedPictureGo.transform.Find("Label_Page_Left").GetComponent<UILabel>().text	 = string.Format("{0}/{1}", leftNumPage, maxNumPage);
		_collectedPictureGo.transform.Find("Label_Page_Right").GetComponent<UILabel>().text	 = string.Format("{0}/{1}", rightNumPage, maxNumPage);
	}

	private void PictureView()
	{
		for (int i = 0; i < _maxNumPageInnerPic; i++)
		{
			string objName							 = string.Format("Picture_{0}", i);
			GameObject picture						 = _collectedPictureGo.transform.Find(objName).gameObject;

			if (i < _maxNumPageInnerPic)
			{
				// Maps slot i to its list index; slot 3 on spread 2 is index 15. Slots past the
				// end of the list are hidden.
				int curIdx							 = i + (_curPage - 1) * _maxNumPageInnerPic;						

				if (curIdx < _heroPicList.Count)
				{
					string heroCode					 = TableData.MakeKey(_heroPicList[curIdx].code, null, null);
					string heroName					 = TableData.GetStr("db_hero", heroCode, "name");
					string heroClassSpriteName		 = Util.GetHeroClassSpriteName(TableData.GetInt("db_hero", heroCode, "class"));
					string heroGradeSpriteName		 = Util.GetHeroGradeSpriteName(_heroPicList[curIdx].code);
					
					string heroThumbName			 = string.Format("thumb{0}",
					                                 	Util.GetThreeFiguresHeroPersonCodeStr(_heroPicList[curIdx].code, false));

					picture.transform.Find("Label_Name").GetComponent<UILabel>().text
						= heroName;
					picture.transform.Find("Sprite_Class").GetComponent<UISprite>().spriteName
						= heroClassSpriteName;
					picture.transform.Find("Sprite_Grade").GetComponent<UISprite>().spriteName
						= heroGradeSpriteName;

					// Hero Sprite to Texture
					 Util.SetHeroThumb(picture.transform.Find("Sprite_Thumb").GetComponent<UITexture>(), heroThumbName, UIDrawCall.Clipping.AlphaClip);

					 picture.SetActive(true);

					// The "CanSpawn" marker follows the canCall value held by the picture entry.
					picture.transform.Find("CanSpawn").gameObject.SetActive(_heroPicList[curIdx].canCall);
				}
				else
				{
					picture.SetActive(false);
				}
			}
			else
			{
				picture.SetActive(false);
			}
		}

		// The page object is shown only after every slot is filled or hidden, and then the page
		// labels are updated.
		_collectedPictureGo.SetActive(true);
		PageTextView();
	}

	private void RequestPictureInfo(GameObject obj)
	{
		if (obj.name.Contains("Picture_") == false)
			return;
		// The slot number after "Picture_" plus the spread offset gives the list index, so
		// Picture_3 on spread 2 selects entry 15.
		int picObjIdx								 = System.Convert.ToInt32(obj.name.Substring("Picture_".Length));
		picObjIdx									+= (_curPage - 1) * _maxNumPageInnerPic;

		_selectedHeroPic							 = _heroPicList[picObjIdx];

		Vector3 pos									 = CommonUi._bookLeftPos;
		// Entries in the second half of a spread (positions 6 to 11) open the tooltip on the right
		// page; the rest open it on the left.
		if (_heroPicList.LastIndexOf(_selectedHeroPic) % _maxNumPageInnerPic >= (_maxNumPageInnerPic/2))
		{
			pos										 = CommonUi._bookRightPos;
		}
		CommonTooltip comm							 = new CommonTooltip();
		comm.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, pos, true, true);
		comm.SetFramePictureInfo(new CommonPictureInfo(), null, _selectedHeroPic);
	}

	private void ReceivePictureInfo(XmlDocument outputDoc)
	{
		XmlNode mapNode = outputDoc.DocumentElement;
		string result = mapNode["result"].FirstChild.Value;
		
		if (result == "success")
		{
			// The reply's hero node is passed with the selected picture, so the tooltip is built
			// from both.
			XmlNode heroNode						 = mapNode["hero"];
			Vector3 pos								 = CommonUi._bookLeftPos;

			if (_heroPicList.LastIndexOf(_selectedHeroPic) % _maxNumPageInnerPic >= (_maxNumPageInnerPic/2))
			{
				pos									 = CommonUi._bookRightPos;
			}


			CommonTooltip comm						 = new CommonTooltip();
			comm.Init(_bookPage.GetUIObject().transform.Find("Anchor/Tooltips").gameObject, pos, true, true);
			comm.SetFramePictureInfo(new CommonPictureInfo(), heroNode, _selectedHeroPic);
		}
		
	}
}
