/*
 * Hides scroll-view items that are far from the visible area. Init stores the panel's clip range
 * and position and fixes a culling band around the clip centre. Update compares the live clip
 * range and the item count with the stored values each frame and calls UpdatePos when either
 * changes. Init must run before the first Update, because Update reads the scroll view and item
 * parent that Init stores.
 */
using UnityEngine;

public class ScrollViewFeedBackComponent : MonoBehaviour {
	/// <summary>
	/// Scales the half clip size to get the culling band; it is read only in Init, so a later
	/// change needs another Init.
	/// </summary>
	public float DefaultOffset = 1.5f;
	
	private Vector3 _startTouchPos = Vector3.zero;
	private Vector4 _cilpRange = Vector4.zero;
	private Vector4 _firstCilpRange = Vector4.zero;
	private Vector3 _oldPosition = Vector3.zero;
	private Vector3 _firstPosition = Vector3.zero;
	
	public UIPanel _panel = null;
	
	private GameObject _attachAttributeObj = null;
	private Transform _attachAttributeTr = null;
	
	/// <summary>
	/// Half-extents of the band around the clip centre; for example, with a clip width (z) of 400
	/// and DefaultOffset 1.5, _groundX = 400 * 0.5 * 1.5 = 300.
	/// </summary>
	private float _groundX = 0;
	private float _groundY = 0;
	private float _offsetRate = 0;
	
	private UIScrollView _scrollView = null;
	private SpringPanel _springPanel;
	private UICenterOnChild _centerOnChild = null;
	
	private int _childCount = 0;
	
	/// <summary>
	/// -1 means no limit; the min index is inclusive and the max index is exclusive in UpdatePos.
	/// </summary>
	private int _minSearchIndex = -1;
	private int _maxSearchIndex = -1;
	
	private bool _moveScroll = false;
	
	public bool MoveScroll()
	{
		return _moveScroll;
	}
	
	public void SetSearchRange(int min, int max )
	{
		_minSearchIndex = min;
		_maxSearchIndex = max;
	}
	
	///<summary>
	/// 스크롤 뷰가 영상이 됬을 때 호출
	///</summary>
	public void SetClipRange()
	{
		_cilpRange = _panel.clipRange;
		
		return;
	}
	///<summary>
	///스크롤 뷰가 재 활성화됬을 떄 호출
	///</summary>
	public void ReflashClipRange()
	{
		// _oldPosition is refreshed every Update, so this puts the object back where it was on the
		// last frame it ran.
		_panel.clipRange = _cilpRange;
		gameObject.transform.localPosition = _oldPosition;
		
		return;
	}
	/// <summary>
	/// UIManager가 스크롤뷰의 객체들을 재활용 할 때 호출
	/// </summary>
	public void ReflashFirstClipRange()
	{
		//ScrollView가 Active일떄 UIManager의 객체 맵핑이 들어오는 경우는 이오브젝트 초기화
		_panel.clipRange = _cilpRange = _firstCilpRange;
		_oldPosition = _firstPosition;
		gameObject.transform.localPosition = _firstPosition;
		
		return;
	}
	///<summary>
	///스크롤 뷰를 처음으로 활성화할 때 호출
	///</summary>
	public void Init(UIScrollView scrollview, GameObject attachAttributeObj)
	{
		_offsetRate = DefaultOffset;
		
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
		
		// Computed once from the clip size at Init and not recomputed when the clip size changes
		// later.
		_groundX = _cilpRange.z * 0.5f * _offsetRate;
		_groundY = _cilpRange.w * 0.5f * _offsetRate;
		
		return;
	}
	
	///<summary>
	///UIManager를 통해 스크롤뷰의 객체들의 위치가 변경됬을 때 호출하여 꺼지거나 켜지게 됨
	///</summary>
	public void UpdatePos()
	{
		int min = 0;
		int max = _attachAttributeTr.childCount;
		
		if( _minSearchIndex > -1 )
			min = _minSearchIndex;
		// A max at or past the child count is ignored, so all children to the end stay eligible.
		if( _maxSearchIndex > -1 && _maxSearchIndex < _attachAttributeTr.childCount )
			max = _maxSearchIndex;
			
		for(int i=0; i<_attachAttributeTr.childCount; i++)
		{
			Transform childTr = _attachAttributeTr.GetChild(i);
			
			//clipRange만큼의 영역만 활성화 시키고 나머진 keep
			if( _cilpRange.x - _groundX > childTr.localPosition.x
			|| _cilpRange.x + _groundX < childTr.localPosition.x
			|| _cilpRange.y - _groundY > childTr.localPosition.y
			|| _cilpRange.y + _groundY < childTr.localPosition.y )
			{
				childTr.gameObject.SetActive(false);
				continue;
			}
			
			// A child inside the band stays on only when its index is in the search range; for
			// example, SetSearchRange(2,5) keeps only indices 2, 3 and 4 active.
			if( min <= i && i < max )
				childTr.gameObject.SetActive(true);
			else
				childTr.gameObject.SetActive(false);
		}
	}
	public bool IsInPos(Vector3 pos)
	{
		if( _cilpRange.x - _groundX > pos.x
			|| _cilpRange.x + _groundX < pos.x
			|| _cilpRange.y - _groundY > pos.y
			|| _cilpRange.y + _groundY < pos.y )
		{
			return false;
		}
		
		return true;
	}
	
	//////////DEFAULT METHOD////////////////////////
	#region DEFAULT METHOD
	///<summary>
	///프레움을 체크해서 영역이 변했는지 판단하기
	///</summary>
	private void Update()
	{
		Vector4 cilpRange = _scrollView.panel.clipRange;
		if(_cilpRange != cilpRange || _childCount != _attachAttributeTr.childCount)
		{
			// _moveScroll is true only on a frame where the clip range moved by more than 10
			// units, so a small shift or a change in child count alone leaves it false.
			if(Vector4.Distance(_cilpRange, cilpRange) <= 10.0f)
				_moveScroll = false;
			else
				_moveScroll = true;
			
			_cilpRange = cilpRange;
			
			UpdatePos();
		}
		else
		{
			_moveScroll = false;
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
