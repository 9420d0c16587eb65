/*
 * Runs one scrolling notice label, cycling through the game's notices: Init binds the label and
 * its SlideNotice, Draw loads a notice and sets the slide path, and OnTweenFinish moves to the
 * next index and draws again.
 */
using UnityEngine;

public class Notice 
{
	private bool 		_isActive;
	private GameObject	_go;

	private UILabel		lbl_notice;

	private SlideNotice _slidePos;

	private int			_index = -1;

	private Vector4		_clipRange = Vector4.zero;
	
	public void Init(GameObject go, Vector4 clipRange, SlideNotice.OnFinishEvent onFinishEvent)
	{
		_go					= go;
		_go.SetActive			(true);

		lbl_notice			= _go.GetComponent<UILabel>();

		_slidePos			= _go.GetComponent<SlideNotice>();
		_slidePos.onFinishEvent	= onFinishEvent;

		_clipRange			= clipRange;
	}

	public void Uninit()
	{
		lbl_notice	= null;
		_slidePos	= null;
		GameObject.Destroy	(_go);
		_go			= null;
	}

	public bool IsActive()
	{
		return _isActive;
	}
	
	public void Active()
	{
		_isActive	= true;
		_go.SetActive	(_isActive);
	}
	
	public void Deactive()
	{
		_isActive	= false;
		_go.SetActive	(_isActive);
	}

	public void SetTweenPos(Vector3 from, Vector3 to)
	{
		_slidePos.from = from;
		_slidePos.to   = to;
	}

	public void Draw(int index)
	{
		_index 				= index;
		lbl_notice.text		= GameData._notificationData.GetNoticeFromIndex(index).Note;
		lbl_notice.MakePixelPerfect();

		float lblWidth		= lbl_notice.width;

		// For example, a clip width of 400 and a label 150 wide give a slide from x = 200 to x =
		// −350, so the text starts at the right edge and ends fully past the left.
		float halfLenClip	= _clipRange.z/2;

		Vector3 from		= new Vector3(halfLenClip, 0, 0);
		Vector3 to			= new Vector3(-halfLenClip - lblWidth, 0, 0);

		SetTweenPos(from, to);
	}

	public void OnTweenFinish()
	{
		_index++;
		// Wraps back to index 0 after the last notice, so the notices loop without end.
		if(_index >= GameData._notificationData.Count)
		{
			_index = 0;
		}
		Draw(_index);
	}
}
