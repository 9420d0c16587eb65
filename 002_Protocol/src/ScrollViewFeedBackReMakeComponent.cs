/*
 * Recycles scroll-view items by moving any child that drifts out of a band around the clip centre
 * to the far end of the row or column. Each move is reported through a FeedBackFunc with its
 * direction, so the caller can refill that item. Update calls UpdatePos whenever the panel clip
 * range or child count changes. UpdatePos first finds the outermost child on each axis, then moves
 * children past the band one spacing beyond those extremes. An offset of 0 or less turns wrapping
 * off on that axis.
 */
using UnityEngine;

public class ScrollViewFeedBackReMakeComponent : MonoBehaviour {
	public enum MOVESIDE
	{
		RIGHT,
		LEFT,
		UP,
		DOWN,
	}

	/// <summary>
	/// Receives the moved item's transform and the side it was moved to, as chosen in UpdatePos.
	/// </summary>
	public delegate void FeedBackFunc(Transform moveObjectTr, MOVESIDE moveSide);
	
	private Vector3 _startTouchPos = Vector3.zero;
	private Vector4 _cilpRange = Vector4.zero;
	private Vector4 _firstCilpRange = Vector4.zero;
	private Vector3 _oldPosition = Vector3.zero;
	private Vector3 _firstPosition = Vector3.zero;
	
	/// <summary>
	/// Item spacing per axis; it is both the step used when a child is moved and the per-child size
	/// used for the band.
	/// </summary>
	private float _offsetX = 0;
	private float _offsetY = 0;
	
	/// <summary>
	/// These gate vertical wrapping in each direction; moving a child in one direction sets the
	/// opposite flag back to true.
	/// </summary>
	private bool _addUpside = true;
	private bool _addDownside = true;
	
	private FeedBackFunc _feedBackFunc;
	public UIPanel _panel = null;
	
	private GameObject _attachAttributeObj = null;
	private Transform _attachAttributeTr = null;
	
	private UIScrollView _scrollView = null;
	
	private int _childCount = 0;
	
	public void EnableAddUpside()
	{
		_addUpside = true;
	}
	
	public void StopAddUpside()
	{
		_addUpside = false;
	}
	
	public void StopAddDownside()
	{
		_addDownside = false;
	}
	
	///<summary>
	///스크롤 뷰를 처음으로 활성화할 때 호출
	///</summary>
	public void Init(UIScrollView scrollview, GameObject attachAttributeObj, FeedBackFunc func, float offsetX, float offsetY)
	{
		if(_panel == null)
			_panel = scrollview.gameObject.GetComponent<UIPanel>();
		
		_scrollView = scrollview;
		_attachAttributeObj = attachAttributeObj;
		
		if(_attachAttributeObj.transform.Find("scroll_view_item_parent") != null)
			_attachAttributeTr = _attachAttributeObj.transform.Find("scroll_view_item_parent");
		else
			_attachAttributeTr = _attachAttributeObj.transform;

		_cilpRange = _panel.clipRange;
		_oldPosition = gameObject.transform.localPosition;
		
		//최초 영상만큼 범위 잡기
		_firstCilpRange = _cilpRange;
		_firstPosition = _oldPosition;
		
		_offsetX = offsetX;
		_offsetY = offsetY;
		
		_feedBackFunc = func;
		
		return;
	}
	
	///<summary>
	///UIManager를 통해 스크롤뷰의 객체들의 위치가 변경됬을 때 호출하여 범위를 벗어난 객체를 반대편으로 옮김
	///</summary>
	public void UpdatePos()
	{
		// Only the coordinate named by each variable is compared, but the whole position is kept,
		// so a moved child takes the y and z (or x and z) of that extreme child.
		Vector3 maxXPos = Vector3.zero;
		Vector3 maxYPos = Vector3.zero;
		Vector3 minXPos = Vector3.zero;
		Vector3 minYPos = Vector3.zero;
		
		for(int i=0; i<_attachAttributeTr.childCount; i++)
		{
			Transform childTr = _attachAttributeTr.GetChild(i);
			
			if(i == 0 || maxXPos.x <= childTr.localPosition.x )
				maxXPos = childTr.localPosition;
			
			if(i == 0 || minXPos.x >= childTr.localPosition.x )
				minXPos = childTr.localPosition;
			
			if(i == 0 || maxYPos.y <= childTr.localPosition.y )
				maxYPos = childTr.localPosition;
			
			if(i == 0 || minYPos.y >= childTr.localPosition.y )				
				minYPos = childTr.localPosition;
			
		}
		
		// The band is half the length of all items; for example, 10 children at spacing 100 give
		// groundX = 500, so with clip x = 0 a child at x = -600 is moved.
		float groundX = 0;
		if(_offsetX > 0)
			groundX = _offsetX * _attachAttributeTr.childCount * 0.5f;
		
		float groundY = 0;
		if(_offsetY > 0)
			groundY = _offsetY * _attachAttributeTr.childCount * 0.5f;
		
		for(int i=0; i<_attachAttributeTr.childCount; i++)
		{
			Transform childTr = _attachAttributeTr.GetChild(i);
			
			if(groundX > 0)
			{
				if(_cilpRange.x - groundX > childTr.localPosition.x )
				{
					// The extreme advances with every move, so several children moved in one pass
					// line up one spacing apart: 900, then 1000, and so on.
					maxXPos = new Vector3(maxXPos.x + _offsetX, maxXPos.y, maxXPos.z);
					childTr.localPosition = maxXPos;
					
					if(_feedBackFunc != null)
						_feedBackFunc(childTr, MOVESIDE.RIGHT);
				}
			}
			
			
			if(groundX > 0)
			{
				if(_cilpRange.x + groundX < childTr.localPosition.x )
				{
					minXPos = new Vector3(minXPos.x - _offsetX, minXPos.y, minXPos.z);
					childTr.localPosition = minXPos;
					
					if(_feedBackFunc != null)
						_feedBackFunc(childTr, MOVESIDE.LEFT);
				}
			}
			
			// A child below the band is moved above the current top and reported as DOWN, after
			// Upside wrapping is turned back on.
			if(_addDownside && groundY > 0)
			{
				if(_cilpRange.y - groundY > childTr.localPosition.y )
				{
					_addUpside = true;
					
					maxYPos = new Vector3(maxYPos.x, maxYPos.y + _offsetY, maxYPos.z);
					childTr.localPosition = maxYPos;
					
					if(_feedBackFunc != null)
						_feedBackFunc(childTr, MOVESIDE.DOWN);
				}
			}
			
			if(_addUpside && groundY > 0)
			{
				// A child above the band is moved below the current bottom and reported as UP,
				// after Downside wrapping is turned back on.
				if(_cilpRange.y + groundY < childTr.localPosition.y )
				{
					_addDownside = true;
					
					minYPos = new Vector3(minYPos.x, minYPos.y - _offsetY, minYPos.z);
					childTr.localPosition = minYPos;
					
					if(_feedBackFunc != null)
						_feedBackFunc(childTr, MOVESIDE.UP);
				}
			}
		}
	}
	
	//////////DEFAULT METHOD////////////////////////
	#region DEFAULT METHOD
	///<summary>
	///프레움을 체크해서 영역이 변했는지 판단하기
	///</summary>
	private void Update()
	{
		Vector4 cilpRange = _scrollView.panel.clipRange;
		// UpdatePos runs only on frames where the clip range or the child count changed.
		if(_cilpRange != cilpRange || _childCount != _attachAttributeTr.childCount)
		{
			_cilpRange = cilpRange;
			
			UpdatePos();
		}
		
		_cilpRange = cilpRange;
		_childCount = _attachAttributeTr.childCount;
		
		_oldPosition = gameObject.transform.localPosition;
	}
	#endregion
	
	private void OnDeactive()
	{
	}
}
