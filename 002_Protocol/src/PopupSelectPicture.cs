/*
 * Drives a paged picker for up to three hero pictures. Active takes the caller's selection list by
 * reference, then either requests the picture list and waits for the HeroPicListOutput event or
 * uses the cached list at once; PictureView then fills six Picture_N slots from the pictures not
 * yet selected. Clicks toggle pictures in and out of that shared list, shown by shrinking the
 * slot. Ok hands the list to _onSelectPicture, while Close first removes the entries added during
 * this showing. Every handler ignores input while inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSelectPicture
{
	public delegate void OnSelectPicture(List<PictureData.HeroPic> selectedPicList);
	public OnSelectPicture _onSelectPicture = null;

	private bool _isActive = false;
	/// <summary>
	/// Net number of pictures added since Active; CancelSelect removes that many entries from the
	/// end of the list.
	/// </summary>
	private int _selectCount = 0;
	private int _curPage = 1;
	/// <summary>
	/// Slots per page; the view looks up children named Picture_0 up to one less than this value.
	/// </summary>
	private int _maxNumPageInnerPic = 6;

	private GameObject _popupSelectPicGo = null;
	private List<PictureData.HeroPic> _heroPicList = new List<PictureData.HeroPic>();
	private List<PictureData.HeroPic> _selectedPicList = new List<PictureData.HeroPic>();
	private List<PictureData.HeroPic> _nonSelectedPicList = new List<PictureData.HeroPic>();
	
	public void Init(GameObject popupSelectPic)
	{
		_popupSelectPicGo = popupSelectPic;
		_popupSelectPicGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		
		_onSelectPicture = null;
		_heroPicList = new List<PictureData.HeroPic>();
		_selectedPicList.Clear();
		_nonSelectedPicList.Clear();
		
		UnityEngine.Object.Destroy(_popupSelectPicGo);
		_popupSelectPicGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active(List<PictureData.HeroPic> selectedPicList)
	{
		_isActive = true;
		_selectCount = 0;
		
		// Keeps the caller's list itself rather than a copy, so selections made here change it
		// directly.
		_selectedPicList = selectedPicList;

		// 영웅사진 리스트 요청
		if (!GameData._pictureData._isRecieved)
		{
			RequestHeroPicList();
		}
		else
		{
			// Uses the cached list itself, so a later Clear removes entries from the list held by
			// GameData.
			_heroPicList = GameData._pictureData._heroPicList;
			PictureView();
		}
		
		_popupSelectPicGo.SetActive(true);
	}

	public void Deactive()
	{
		_isActive = false;
		_curPage = 1;

		_popupSelectPicGo.SetActive(false);
	}

	/// <summary>
	/// Resets every slot's scale and removes the selected pictures from the hero list, then empties
	/// both working lists.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < _maxNumPageInnerPic; ++i)
		{
			string picName = string.Format("Picture_{0}", i);
			GameObject selectPic = _popupSelectPicGo.transform.Find(picName).gameObject;
			selectPic.transform.localScale = Vector3.one;
		}
		
		for (int i = 0; i < _selectedPicList.Count; ++i)
		{
			_heroPicList.Remove(_selectedPicList[i]);
		}
		
		_selectedPicList.Clear();
		_nonSelectedPicList.Clear();
	}

	/// <summary>
	/// Removes one selection by its list position and reports the new list to the callback.
	/// </summary>
	public void RemovePicture(int index)
	{
		_selectedPicList.RemoveAt(index);
		
		if (_onSelectPicture != null)
			_onSelectPicture(_selectedPicList);
	}

	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (IsActive() == false)
			return false;

		switch (gameEvent)
		{
			// Reply to RequestHeroPicList: takes the newly stored list and draws it.
			case Pj1.GameEvent.HeroPicListOutput:
				
				_heroPicList = GameData._pictureData._heroPicList;
				PictureView();
				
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
			case "Bn_Left":
				{
					Previous();
				}
				break;
			case "Bn_Right":
				{
					Next();
				}
				break;
			case "Bn_Ok":
				{
					CompleteSelect();
				}
				break;
			case "Bn_SelectPicture_Close":
				{
					CancelSelect();
					Deactive();
				}
				break;
			// Any other name is tried as a picture slot; ClickPicture ignores names without
			// "Picture_".
			default:
				{
					ClickPicture(uiObj);
				}
				break;
		}
	}

	private void RequestHeroPicList()
	{
		Pj1.RequestWww("heropic2_list", Protocol.HeroPicList.MakeInput(), true);
	}

	/// <summary>
	/// Rebuilds the unselected list from the hero list, then fills slot i with entry i + (page - 1)
	/// * 6 and hides the slots past the end; for example, slot 0 on page 2 shows entry 6.
	/// </summary>
	private void PictureView()
	{
		_nonSelectedPicList.Clear();
		for (int i = 0; i < _heroPicList.Count; ++i)
		{
			if (_selectedPicList.Contains(_heroPicList[i]))
				continue;
			
			_nonSelectedPicList.Add(_heroPicList[i]);
		}
		
		for (int i = 0; i < _maxNumPageInnerPic; ++i)
		{
			string picName = string.Format("Picture_{0}", i);
			GameObject selectPic = _popupSelectPicGo.transform.Find(picName).gameObject;
			CheckSelectedPicture(selectPic);
			
			int curHeroPicIndex = i + (_curPage - 1) * _maxNumPageInnerPic;
			if (curHeroPicIndex < _nonSelectedPicList.Count)
			{
				string typeKey = TableData.MakeKey(_nonSelectedPicList[curHeroPicIndex].code);
				string name = TableData.GetStr("db_hero", typeKey, "name");
				string heroClass = Util.GetHeroClassSpriteName(TableData.GetInt("db_hero", typeKey, "class"));
				string heroGrade = Util.GetHeroGradeSpriteName(_nonSelectedPicList[curHeroPicIndex].code);
				string portraitFileName = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(_nonSelectedPicList[curHeroPicIndex].code));

				selectPic.transform.Find("Label_Name").GetComponent<UILabel>().text = name;
				selectPic.transform.Find("Sprite_Class").GetComponent<UISprite>().spriteName = heroClass;
				selectPic.transform.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = heroGrade;
				Util.SetHeroThumb(selectPic.transform.Find("Sprite_Thumb").GetComponent<UITexture>(), portraitFileName, UIDrawCall.Clipping.AlphaClip);

				selectPic.SetActive(true);
			}
			else
			{
				selectPic.SetActive(false);
			}
		}
	}

	private void Previous()
	{
		if (_curPage > 1)
			--_curPage;
		
		PictureView();
	}

	/// <summary>
	/// The last page is the ceiling of the unselected count over six, so 13 pictures give (13 + 5)
	/// / 6 = 3; on the last page the view is only redrawn.
	/// </summary>
	private void Next()
	{
		int maxPage = 1;
		if (_nonSelectedPicList.Count > _maxNumPageInnerPic)
		{
			maxPage = (_nonSelectedPicList.Count + _maxNumPageInnerPic - 1) / _maxNumPageInnerPic;
		}

		if (_curPage < maxPage)
			++_curPage;
		
		PictureView();
	}

	/// <summary>
	/// Maps the slot name to a list index, so Picture_4 on page 2 is index 10. Adding is refused
	/// once three are selected. A picture added here stays in the unselected list until the next
	/// PictureView, so a second click on it finds it and removes it.
	/// </summary>
	private void ClickPicture(GameObject uiObj)
	{
		if (uiObj.name.Contains("Picture_") == false)
			return;

		int index = Convert.ToInt32(uiObj.name.Substring("Picture_".Length));
		index += (_curPage - 1) * _maxNumPageInnerPic;
		
		if (index < _nonSelectedPicList.Count)
		{
			if (!_selectedPicList.Contains(_nonSelectedPicList[index]))
			{
				if (_selectedPicList.Count > 2)
					return;

				_selectedPicList.Add(_nonSelectedPicList[index]);

				uiObj.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);

				++_selectCount;
			}
			else
			{
				_selectedPicList.Remove(_nonSelectedPicList[index]);
				
				uiObj.transform.localScale = Vector3.one;

				--_selectCount;
			}
		}
	}

	/// <summary>
	/// Shrinks the slot to 0.7 when its current entry is selected and restores full scale
	/// otherwise; slots past the end of the list keep their scale.
	/// </summary>
	private void CheckSelectedPicture(GameObject uiObj)
	{
		int index = Convert.ToInt32(uiObj.name.Substring("Picture_".Length));
		index += (_curPage - 1) * _maxNumPageInnerPic;
		
		if (index < _nonSelectedPicList.Count)
		{
			if (_selectedPicList.Contains(_nonSelectedPicList[index]))
			{
				uiObj.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
			}
			else
			{
				uiObj.transform.localScale = Vector3.one;
			}
		}
	}

	private void CompleteSelect()
	{
		if (_onSelectPicture != null)
			_onSelectPicture(_selectedPicList);

		Deactive();
	}

	/// <summary>
	/// Removes the last _selectCount entries, which is where Add placed this showing's picks, and
	/// fires the callback after each removal.
	/// </summary>
	private void CancelSelect()
	{
		if (_selectCount == 0)
			return;

		int listCount = _selectedPicList.Count;
		for (int i = 1; i <= _selectCount; ++i)
		{
			RemovePicture(listCount - i);
		}
	}

}
