/*
 * Runs short timed tweens for UI objects from one shared static list. Callers Add an Obj subclass
 * with absolute start and end times. Each frame, Update advances every entry with Time.time, and
 * an entry is removed after the Update call in which its IsEnd returns true. EndDynObjs passes
 * float.MaxValue so every tween snaps to its end value and the list empties. Each subclass
 * interpolates linearly from a start value to an end value over its time window.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUiDynamic {
	
	/// <summary>
	/// Base for list entries. Update must write the final value when IsEnd is true, because
	/// UpdateDynObjs removes the entry right after that call.
	/// </summary>
	public abstract class Obj {
		public abstract void Update(float curTime);
		public abstract bool IsEnd(float curTime);
	}
	
	/// <summary>
	/// Static, so every tween shares this list until it finishes or EndDynObjs runs.
	/// </summary>
	private static List<Obj> _dynObjList = new List<Obj>();
	
	public static void Add(Obj dynObj) {
		_dynObjList.Add (dynObj);
	}
	
	public static void Update() {
		UpdateDynObjs (Time.time);
	}

	public static void EndDynObjs() {
		UpdateDynObjs (float.MaxValue);
	}

	/// <summary>
	/// The index advances only when nothing was removed, since RemoveAt shifts the next entry into
	/// the current index.
	/// </summary>
	private static void UpdateDynObjs(float curTime) {
		int index = 0;
		while (index < _dynObjList.Count) {
			_dynObjList[index].Update(curTime);
			if(_dynObjList[index].IsEnd(curTime)) {
				_dynObjList.RemoveAt(index);
			}
			else {
				++index;
			}
		}
	}
	
	/// <summary>
	/// Tweens localScale from startScale to endScale.
	/// </summary>
	public class Scale : Obj {
		private GameObject _gameObj;
		private float _startTime = 0f;
		private float _endTime = 0f;
		private Vector3 _startScale = Vector3.one;
		private Vector3 _endScale = Vector3.one;
		private Vector3 _diffScale = Vector3.zero;

		public Scale(GameObject gameObj, float startTime, float endTime, Vector3 startScale, Vector3 endScale) {
			_gameObj = gameObj;
			_startTime = startTime;
			_endTime = endTime;
			_startScale = startScale;
			_endScale = endScale;
			_diffScale = _endScale - _startScale;
		}

		/// <summary>
		/// Before startTime nothing is written, so the object keeps its current scale. Inside the
		/// window the ratio is elapsed time over duration: with times 2 and 4 and curTime 3 it is
		/// 0.5, so a scale from 1 to 3 becomes 2. The division runs only while startTime &lt;=
		/// curTime &lt; endTime, so a zero-length window never divides by zero.
		/// </summary>
		public override void Update(float curTime) {
			if(IsEnd(curTime) == false) {
				if(curTime >= _startTime) {
					float ratio = (curTime - _startTime) / (_endTime - _startTime);
					ratio = Mathf.Max(0f, Mathf.Min(ratio, 1f));
					Vector3 newScale = _startScale + (_diffScale * ratio);
					_gameObj.transform.localScale = newScale;
				}
			}
			else {
				_gameObj.transform.localScale = _endScale;
			}
		}

		public override bool IsEnd(float curTime) {
			if(curTime >= _endTime) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Moves the world-space x between two values, rereading y and z from the object on each call;
	/// the timing rules match Scale.
	/// </summary>
	public class PosX : Obj {
		private GameObject _gameObj;
		private float _startTime = 0f;
		private float _endTime = 0f;
		private float _startX = 0f;
		private float _endX = 0f;
		private float _diffX = 0f;
		
		public PosX(GameObject gameObj, float startTime, float endTime, float startX, float endX) {
			_gameObj = gameObj;
			_startTime = startTime;
			_endTime = endTime;
			_startX = startX;
			_endX = endX;
			_diffX = _endX - _startX;
		}
		
		public override void Update(float curTime) {
			if(IsEnd(curTime) == false) {
				if(curTime >= _startTime) {
					float ratio = (curTime - _startTime) / (_endTime - _startTime);
					ratio = Mathf.Max(0f, Mathf.Min(ratio, 1f));
					Vector3 newPos = _gameObj.transform.position;
					newPos.x = _startX + (_diffX * ratio);
					_gameObj.transform.position = newPos;
				}
			}
			else {
				Vector3 newPos = _gameObj.transform.position;
				newPos.x = _endX;
				_gameObj.transform.position = newPos;
			}
		}
		
		public override bool IsEnd(float curTime) {
			if(curTime >= _endTime) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// World-space y counterpart of PosX, with the same timing rules.
	/// </summary>
	public class PosY : Obj {
		private GameObject _gameObj;
		private float _startTime = 0f;
		private float _endTime = 0f;
		private float _startY = 0f;
		private float _endY = 0f;
		private float _diffY = 0f;
		
		public PosY(GameObject gameObj, float startTime, float endTime, float startY, float endY) {
			_gameObj = gameObj;
			_startTime = startTime;
			_endTime = endTime;
			_startY= startY;
			_endY = endY;
			_diffY = _endY - _startY;
		}
		
		public override void Update(float curTime) {
			if(IsEnd(curTime) == false) {
				if(curTime >= _startTime) {
					float ratio = (curTime - _startTime) / (_endTime - _startTime);
					ratio = Mathf.Max(0f, Mathf.Min(ratio, 1f));
					Vector3 newPos = _gameObj.transform.position;
					newPos.y = _startY + (_diffY * ratio);
					_gameObj.transform.position = newPos;
				}
			}
			else {
				Vector3 newPos = _gameObj.transform.position;
				newPos.y = _endY;
				_gameObj.transform.position = newPos;
			}
		}
		
		public override bool IsEnd(float curTime) {
			if(curTime >= _endTime) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Like PosX but on localPosition, so the values are relative to the parent.
	/// </summary>
	public class LocalPosX : Obj {
		private GameObject _gameObj;
		private float _startTime = 0f;
		private float _endTime = 0f;
		private float _startLocalX = 0f;
		private float _endLocalX = 0f;
		private float _diffX = 0f;
		
		public LocalPosX(GameObject gameObj, float startTime, float endTime, float startLocalX, float endLocalX) {
			_gameObj = gameObj;
			_startTime = startTime;
			_endTime = endTime;
			_startLocalX = startLocalX;
			_endLocalX = endLocalX;
			_diffX = _endLocalX - _startLocalX;
		}
		
		public override void Update(float curTime) {
			if(IsEnd(curTime) == false) {
				if(curTime >= _startTime) {
					float ratio = (curTime - _startTime) / (_endTime - _startTime);
					ratio = Mathf.Max(0f, Mathf.Min(ratio, 1f));
					Vector3 newPos = _gameObj.transform.localPosition;
					newPos.x = _startLocalX + (_diffX * ratio);
					_gameObj.transform.localPosition = newPos;
				}
			}
			else {
				Vector3 newPos = _gameObj.transform.localPosition;
				newPos.x = _endLocalX;
				_gameObj.transform.localPosition = newPos;
			}
		}
		
		public override bool IsEnd(float curTime) {
			if(curTime >= _endTime) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Fades through Util.SetAlpha on the object's transform, with the same timing rules as Scale.
	/// </summary>
	public class Alpha : Obj {
		private GameObject _gameObj;
		private float _startTime = 0f;
		private float _endTime = 0f;
		
		private float _startAlpha = 1f;
		private float _endAlpha = 1f;
		private float _diffAlpha = 0f;
		
		public Alpha(GameObject gameObj, float startTime, float endTime, float startAlpha, float endAlpha) {
			_gameObj = gameObj;
			_startTime = startTime;
			_endTime = endTime;
			_startAlpha = startAlpha;
			_endAlpha = endAlpha;
			_diffAlpha = _endAlpha - _startAlpha;
		}
		
		public override void Update(float curTime) {
			if(IsEnd(curTime) == false) {
				if(curTime >= _startTime) {
					float ratio = (curTime - _startTime) / (_endTime - _startTime);
					ratio = Mathf.Max(0f, Mathf.Min(ratio, 1f));
					float curAlpha = _startAlpha + (_diffAlpha * ratio);
					Util.SetAlpha(_gameObj.transform, curAlpha);
				}
			}
			else {
				Util.SetAlpha(_gameObj.transform, _endAlpha);
			}
		}
		
		public override bool IsEnd(float curTime) {
			if(curTime >= _endTime) {
				return true;
			}
			return false;
		}
	}
}
