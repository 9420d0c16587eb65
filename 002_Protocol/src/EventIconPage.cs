/*
 * Builds and keeps up a page of event buttons: one for each running time event that matches the
 * chosen view, plus a limited-sale button while that sale is available. Init registers click and
 * game-event handlers with the game manager, loads the page and creates the two popups. Active
 * fills numbered slots in order and Deactive tears the icons down, so Init must come before
 * Active, and Uninit releases everything. Update rebuilds the icons when a shown time event ends
 * or the sale stops being available. Clicking an icon opens the matching popup through the icon's
 * list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventIconPage
{
	public enum View
	{
		All = 0,
		
		Aira,
		Time_Silver,
		Time_Exp
	}
	
	/// <summary>
	/// View last passed to Active; Update reuses it when rebuilding.
	/// </summary>
	private View _view;
	
	private GameObject _pageGo;
	/// <summary>
	/// Icons in slot order. The index each icon gets in Init equals its position here, which
	/// OnClickIcon relies on.
	/// </summary>
	private List<EventIcon> _eventIconList = new List<EventIcon>();
	
	private PopupTimeEvent _popupTimeEvent;
	private PopupLimitedSale _popupLimitedSale;
	
	public void Init()
	{
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, new GameMgr.UiBtnOnClickHandler(OnClick));
		Pj1._gameMgr.RegisterGameEventHandler(this, new GameMgr.GameEventHandler(OnGameEvent));
		
		_pageGo = Util.AddUiPage( 14, "UiPage/UiEvent/UI_Event_Button", true, true, true, true );
		_pageGo.SetActive(true);
		
		_popupTimeEvent = new PopupTimeEvent();
		_popupTimeEvent.Init(_pageGo.transform.Find("Anchor/Menu/UI_EventDescriptionPopup").gameObject);
		
		_popupLimitedSale = new PopupLimitedSale();
		_popupLimitedSale.Init();
	}
	
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		
		Deactive();
		
		_popupLimitedSale.Uninit();
		_popupLimitedSale = null;
		
		_popupTimeEvent.Uninit();
		_popupTimeEvent = null;
		
		GameObject.Destroy(_pageGo);
		_pageGo = null;
	}
	
	public void Active( int layer, View view = View.All )
	{
		// Clears icons from any earlier call so filling starts again at Slot_0.
		Deactive();
		_view = view;
		NGUITools.SetLayer(_pageGo, layer);
		_popupTimeEvent.SetLayer(layer + 1);
		
		for(int i = 0; i < GameData._eventData.Count; ++i)
		{
			// The slot name uses the count of icons already placed, so icons pack into consecutive
			// slots whatever events are skipped; e.g. if only events 0 and 2 are running, they
			// land in Slot_0 and Slot_1.
			string path = string.Format("Anchor/Menu/Slot_{0}", _eventIconList.Count);
			EventData.Event e = GameData._eventData.GetEvent(i);
			
			if(e.IsStart && !e.IsEnd)
			{
				// && binds tighter than ||: All shows every running event, Time_Silver only silver
				// ones and Time_Exp only exp ones, while Aira shows none.
				if(_view == View.All || _view == View.Time_Silver && e.IsSilver || _view == View.Time_Exp && e.IsExp)
				{
					GameObject obj = ResourcesBundle.Load("UiPage/UiEvent/Bn_Event_Time", typeof(GameObject)) as GameObject;
					GameObject child = Util.AddChild(_pageGo.transform.Find(path).gameObject, obj, true);
					
					TimeEventIcon cs = new TimeEventIcon();
					cs.Init(_eventIconList.Count, child, OnClickIcon);
					_eventIconList.Add(cs);
					
					cs.SetData(e);
					cs.Draw();
				}
			}
		}
		
		// The limited-sale icon is added after all time icons, so it takes the next free slot and
		// the last list index.
		if(_view == View.All || _view == View.Aira)
		{
			if(GameData._limitedSaleData.IsAvailable())
			{
				string path = string.Format("Anchor/Menu/Slot_{0}", _eventIconList.Count);
				
				GameObject prefab = ResourcesBundle.Load("UiPage/UiEvent/Bn_Event_Aira", typeof(GameObject)) as GameObject;
				GameObject go = Util.AddChild(_pageGo.transform.Find(path).gameObject, prefab, true);
				
				AiraEventIcon airaEventIcon = new AiraEventIcon();
				airaEventIcon.Init(_eventIconList.Count, go, OnClickIcon);
				airaEventIcon.Active(_popupLimitedSale);
			
				_eventIconList.Add(airaEventIcon);
			}
		}
	}
	
	public void Deactive()
	{
		for(int i = 0; i < _eventIconList.Count; ++i)
		{
			_eventIconList[i].Uninit();
		}
		
		_eventIconList.Clear();
	}
	
	public void Update()
	{
		bool isRedraw = false;
		
		// Stops at the first reason to rebuild; aira.Update is then skipped for later icons, but
		// the rebuild follows at once.
		for(int i = 0; i < _eventIconList.Count; ++i)
		{
			TimeEventIcon t = _eventIconList[i] as TimeEventIcon;
			
			if(t != null)
			{
				if(t.Event.IsEnd)
				{
					isRedraw = true;
					break;
				}
			}
			else
			{
				AiraEventIcon aira = _eventIconList[i] as AiraEventIcon;
				
				if(aira != null)
				{
					aira.Update();
					if(!GameData._limitedSaleData.IsAvailable() )
					{
						isRedraw = true;
						break;
					}
				}
			}
		}
		
		if(isRedraw)
		{
			Deactive();
			// Rebuilds on the page's current layer with the saved view.
			Active (_pageGo.layer, _view);
		}
	}
	
	/// <summary>
	/// Returns true only for the sale-purchase output; the per-second tick refreshes the popup's
	/// time but reports the event as unhandled.
	/// </summary>
	public bool OnGameEvent( Pj1.GameEvent gameEvent, object eventData )
	{
		bool isHandled = false;
		switch(gameEvent)
		{
			case Pj1.GameEvent.UnixTimeSecPass:
			{
				if(_popupTimeEvent != null)
				{
					_popupTimeEvent.UpdateTime();
				}
				break;
			}
			
			case Pj1.GameEvent.LimitedSaleBuyStep3Output:
			{
				// Finds the single limited-sale icon. If the sale is still available it
				// reactivates it with the popup; otherwise it closes the popup and removes the
				// icon. Because that icon is always the last entry, removing it leaves the other
				// icons' indices valid, and the loop breaks right after.
				for(int i = 0; i < _eventIconList.Count; ++i)
				{
					AiraEventIcon airaEventIcon = _eventIconList[i] as AiraEventIcon;
				
					if(airaEventIcon != null)
					{
						if(GameData._limitedSaleData.IsAvailable())
						{
							airaEventIcon.Active(_popupLimitedSale);
						}
						else
						{
							_popupLimitedSale.Deactive();
							airaEventIcon.Uninit();
							_eventIconList.Remove(airaEventIcon);
						}
						
						break;
					}
				}
				
				isHandled = true;
				break;
			}
		}
		
		return isHandled;
	}
	
	public void OnClick( GameObject uiObj )
	{
		// Clicks are handled only while the current stage page is the camp main page; the sale
		// popup and every icon are each given the click.
		if(Pj1._gameMgr._stageMgr != null && Pj1._gameMgr._stageMgr._curStage != null )
		{
			if(Pj1._gameMgr._stageMgr._curStage._curPage != null )
			{
				if(Pj1._gameMgr._stageMgr._curStage._curPage.GetPageName() == "CampMainPage")
				{
					if(_popupLimitedSale != null)
					{
						_popupLimitedSale.OnClick(uiObj);
					}
					
					for(int i = 0; i < _eventIconList.Count; ++i)
					{
						_eventIconList[i].OnClick(uiObj);
					}
					
					switch(uiObj.name)
					{
						// OkButton closes the time-event popup if it is open.
						case "OkButton":
						{
							if(_popupTimeEvent.IsActive())
							{
								_popupTimeEvent.Deactive();
							}
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// index is the icon's position in _eventIconList, as passed to its Init; the cast that matches
	/// decides which popup opens.
	/// </summary>
	private void OnClickIcon(int index)
	{
		TimeEventIcon t = _eventIconList[index] as TimeEventIcon;
		AiraEventIcon aira = _eventIconList[index] as AiraEventIcon;
				
		if(t != null)
		{
			_popupTimeEvent.Active(t.Event);
		}
		
		if(aira != null)
		{
			_popupLimitedSale.Active(aira);
		}
	}
}
