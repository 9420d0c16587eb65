/*
 * Holds server notices keyed by integer id. AddNotice refuses duplicate ids, so each id appears at
 * most once. UpdateData makes this list match another NotificationData by deleting ids it lacks
 * and adding ids it has.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NotificationData {

	#region Inner Class
	public class Notice { 

		public Notice(string _id, string _note)
		{
			// Convert.ToInt32 throws on a non-numeric id string.
			id = Convert.ToInt32(_id);
			note = _note;
		}

		public Notice(int _id, string _note)
		{
			id = _id;
			note = _note;
		}

		private int id;
		public int Id {
			get { return id; }
		}

		private string note; 
		public string Note {
			get { return note; }
		}

	}
	#endregion

	private List<Notice> _noticeList = new List<Notice>();

	private long _lastUpdateTime = 0;
	public long lastUpdateTime {
		get { return _lastUpdateTime; }
		set { _lastUpdateTime = value; }
	}

	#region Manage
	public int Count {
		get { return _noticeList.Count; }
	}

	public void Clear() {
		_noticeList.Clear();
	}

	public bool IsNotice(int id) {
		bool ret = false;
		for( int i = 0; i < _noticeList.Count; ++i ) {
			if ( _noticeList[i].Id == id ) {
				ret = true;
				break;
			}
		}
		return ret;
	}

	public void UpdateData(NotificationData noticeData) {
		// Walks backward so that removing the current entry leaves the indexes still to visit
		// unchanged. Since ids are unique, DelNoticeFromId removes exactly entry i.
		for( int i = _noticeList.Count - 1; i >= 0; --i ) {
			if ( false == noticeData.IsNotice(_noticeList[i].Id)) {
				DelNoticeFromId(_noticeList[i].Id);
			}
		}

		// New notices are appended after the existing ones, in the incoming list's order, so kept
		// notices hold their earlier positions.
		for ( int i = 0; i < noticeData.Count; ++i ) {
			Notice newNotice = noticeData.GetNoticeFromIndex(i);
			if ( false == IsNotice(newNotice.Id) ) {
				AddNotice(newNotice);
			}
		}

	}

	public void AddNotice(Notice notice) {
		if ( false == IsNotice(notice.Id) ) {
			_noticeList.Add(notice);
		}
	}

	public void DelNoticeFromId(int id) {
		for ( int i = 0; i < _noticeList.Count; ++i ) {
			if ( _noticeList[i].Id == id ) {
				_noticeList.RemoveAt(i);
				// Stopping at the first match is enough because ids are unique.
				break;
			}
		}
	}

	public void DelNoticeFromIndex(int index) {
		if ( index >= 0 && index < _noticeList.Count ) {
			_noticeList.RemoveAt(index);
		}
		else {
			// Out-of-range indexes assert instead of removing anything; GetNoticeFromIndex
			// likewise returns null for them.
			Util.Assert(false, string.Format("Error out of range [ index : {0} ] [ notice count {1} ]", index, _noticeList.Count));
		}
	}

	public Notice GetNoticeFromId(int id) {
		Notice ret = null;
		for ( int i = 0; i < _noticeList.Count; ++i ) {
			if ( _noticeList[i].Id == id ) {
				ret = _noticeList[i];
				break;
			}
		}
		return ret;
	}

	public Notice GetNoticeFromIndex(int index) {
		Notice ret = null;
		if ( index >= 0 && index < _noticeList.Count ) {
			ret = _noticeList[index];
		}
		else {
			Util.Assert(false, string.Format("Error out of range [ index : {0} ] [ notice count {1} ]", index, _noticeList.Count));
		}
		return ret;
	}
	#endregion
}
