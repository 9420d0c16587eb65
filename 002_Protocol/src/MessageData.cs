/*
 * Keeps the inbox as a list in which a message is identified by its Type and Id pair. List
 * requests are throttled by comparing the current Unix time with LastRecieveTime.
 */
using System;
using System.Collections.Generic;


public class MessageData {

	double lastMsgRecieveTime = 0.0f;
	int msgRequestIntervalToCamp = 300;
	int msgRequestIntervalToPage = 300;

	public double LastRecieveTime {
		get { return lastMsgRecieveTime; }
		set { lastMsgRecieveTime = value; }
	}

	public int MsgReqIntervalToCamp { 
		get { return msgRequestIntervalToCamp; }
		set { msgRequestIntervalToCamp = value; }
	}

	public int MsgReqIntervalToPage { 
		get { return msgRequestIntervalToPage; }
		set { msgRequestIntervalToPage = value; }
	}



	private List<Message> _messageList = new List<Message>();

	public void Add(Message msg) { 
		// Duplicates by Type and Id are ignored. Only a newly added message triggers the camp
		// page's new-message check, and only when the current page is named CampMainPage.
		if ( false == IsMessage(msg) ) {
			_messageList.Add(msg);

			if ( Pj1._gameMgr._stageMgr._curStage._curPage.GetPageName() == "CampMainPage" ) {
				CampMainPage campMainPage = Pj1._gameMgr._stageMgr._curStage._curPage as CampMainPage;
				if ( campMainPage != null ) { 
					campMainPage.CheckNewMessage();
				}
			}
		}
	}

	public void Delete(int index) {
		_messageList.RemoveAt(index);
	}

	public void Delete(Message msg) {
		for ( int i = 0; i < _messageList.Count; i++ ) { 
			if ( _messageList[i].Type == msg.Type && _messageList[i].Id == msg.Id ) { 
				_messageList.RemoveAt(i);
				return;
			}
		}
	}

	public bool IsMessage(Message msg) { 
		for ( int i = 0; i < _messageList.Count; i++ ) { 
			if ( _messageList[i].Type == msg.Type && _messageList[i].Id == msg.Id ) { 
				return true; // exist message
			}
		}

		return false;
	}

	public Message GetMsg(int index) {
		if ( index < _messageList.Count ) {
			return _messageList[index];
		}
		return null;
	}

	public int GetCount() {
		return _messageList.Count;
	}

	public void Clear() {
		_messageList.Clear();
	}

	public bool CanRequestMsgList(string pageName) { 
		bool ret = false;
	
		int reqInterval = 0;
		// Only CampMainPage uses a configured interval. Every other page name leaves the interval
		// at 0, so any elapsed time above zero passes.
		if ( pageName == "CampMainPage" ) {
			reqInterval = msgRequestIntervalToCamp;
		}


		// Sending the request is a side effect of this check, and LastRecieveTime is not updated
		// here.
		if ( (Util.GetUnixTimestampUtcNow() - lastMsgRecieveTime) > reqInterval ) {
			ret = true;
			Pj1.RequestWww("message_list", Protocol.MessageList.MakeInput());
		}

		return ret;
	}
}
