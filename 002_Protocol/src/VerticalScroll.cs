/*
 * Keeps a list of cells in a scroll view and lays them out in one of two ways: as a grid of
 * maxPerLine columns, or, when maxPerLine is 0, as one column of cells with differing heights.
 * Init records the panel's clip range and position as the origin that every layout is measured
 * from, so it must run first. After cells are added, Repositioning or DirectRepositioning places
 * them, and ClearItem or SetScrollDefault returns the view to that origin. Friend cells can also
 * be sorted and re-indexed against the Friend lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VerticalScroll 
{
    public enum SortOption
    {
        Invalid,

        이름순,
        최근접속,
    }

	private bool 					 _isActive;

    private UIPanel                  _panel;
    private UIScrollView             _scrollView;
    private GameObject               _scrollViewGo;
    private List<VerticalScrollCell> _scrollViewItemList = new List<VerticalScrollCell>();
	private List<CommonWeekRewardCell> _scrollViewRewardList = new List<CommonWeekRewardCell>();
    /// <summary>
    /// Clip centre and local position taken at Init or RefreshScrollDefault; layouts start from
    /// these, not from the current scroll.
    /// </summary>
    private Vector2                  defaultPanel;
    private Vector2                  defaultPos;

    /// <summary>
    /// A value of 0 gives a single column whose x is left at 0; a positive value wraps cells into
    /// that many columns.
    /// </summary>
    public int maxPerLine;

	
	#region Init Uninit

	public void Init (GameObject scrollViewGo)
	{
		_scrollViewGo = scrollViewGo;

		_scrollView = _scrollViewGo.GetComponent<UIScrollView>();
		_panel      = _scrollViewGo.GetComponent<UIPanel>();

		defaultPos = _scrollViewGo.transform.localPosition;
		defaultPanel = _panel.clipRange;
	}

	public void Uninit()
	{
		foreach(VerticalScrollCell cell in _scrollViewItemList)
		{
			cell.Uninit();
		}
        _scrollViewItemList.Clear();

		_panel 		   = null;
		_scrollView    = null;
		_scrollViewGo  = null;
	}
    #endregion

	#region Active, Deactive

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active()
	{
		_isActive = true;
	}

	public void Deactive()
	{
		_isActive = false;
	}
	#endregion

	#region UpdateLateUpdate
	public void Update()
	{
		for(int i = 0; i < _scrollViewItemList.Count; ++i)
		{
			if(_scrollViewItemList[i] != null)
			{
				_scrollViewItemList[i].Update();
			}
		}
	}

	public void LateUpdate()
	{
		for(int i = 0; i < _scrollViewItemList.Count; ++i)
		{
			if(_scrollViewItemList[i] != null)
			{
				_scrollViewItemList[i].LateUpdate();
			}
		}
	}
	#endregion

	#region OnGameEvent
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		return false;
	}
	#endregion

    public GameObject GetScrollGo()
    {
        return _scrollViewGo;
    }

    public void AddItems()
    {
        Repositioning();
    }

    public void AddItem(VerticalScrollCell addItem)
    {
        _scrollViewItemList.Add(addItem);
    }

    /// <summary>
    /// These overloads add to the same list as the base cell type.
    /// </summary>
    public void AddItem(CommonRankInfoCell addedItem)
    {
        _scrollViewItemList.Add(addedItem);
    }

	public void AddItem(CommonWeekRewardCell addedItem)
	{
		_scrollViewItemList.Add(addedItem);
	}

    public void DeleteItem(int index)
    {
        if(index >= 0 && index < _scrollViewItemList.Count)
        {
            _scrollViewItemList[index].Uninit();
            _scrollViewItemList.RemoveAt(index);
        }
    }

    public void DeleteItem(VerticalScrollCell delItem)
    {
        delItem.Uninit();
        _scrollViewItemList.Remove(delItem);
    }

    /// <summary>
    /// Unlike DeleteItem, this does not uninitialise the cell. After the re-layout, each cell's
    /// Index is looked up again in FRIEND, then FRIEND_REQ, then FRIEND_FIND, and it is -1 when
    /// none of them holds the cell's data. Every cell's Data must therefore be a Friend.FriendData.
    /// </summary>
    public void DeleteCell(VerticalScrollCell delCell)
    {
        _scrollViewItemList.Remove(delCell);
        Repositioning();

        for (int i = 0; i < _scrollViewItemList.Count; i++)
        {
            int fIndex = Friend.GetFriendIndex((Friend.FriendData)_scrollViewItemList[i].Data, Friend.FRIEND_TYPE.FRIEND);

            if (fIndex == -1)
            {
                fIndex = Friend.GetFriendIndex((Friend.FriendData)_scrollViewItemList[i].Data, Friend.FRIEND_TYPE.FRIEND_REQ);
            }

            if (fIndex == -1)
            {
                fIndex = Friend.GetFriendIndex((Friend.FriendData)_scrollViewItemList[i].Data, Friend.FRIEND_TYPE.FRIEND_FIND);
            }

            _scrollViewItemList[i].Index = fIndex;
        }
    }

    public void AutoDelete()
    {
        for (int i = 0; i < _scrollViewItemList.Count; ++i)
        {
            if (_scrollViewItemList[i]._isDelete) 
			{
				_scrollViewItemList[i].Uninit();
                _scrollViewItemList.RemoveAt(i);
                // Stepping back re-checks the cell that moved into slot i after the removal.
                --i;
			}
        }
    }

    public void ClearItem(bool isScrollViewReset = true)
    {
        foreach (VerticalScrollCell vsc in _scrollViewItemList)
        {            
            vsc.Uninit();
        }

        _scrollViewItemList.Clear();

        if (isScrollViewReset)
        {
            SetScrollDefault();
            defaultPanel = _panel.clipRange;
        }
    }
   
    /// <summary>
    /// Only the clip offset is reset; the clip size stays as it is. Disabling the spring keeps a
    /// running animation from pulling the view away again.
    /// </summary>
    public void SetScrollDefault()
    {
        Vector4 clipRange = _scrollViewGo.GetComponent<UIPanel>().clipRange;
        clipRange.x = defaultPanel.x;
        clipRange.y = defaultPanel.y;
        
        _scrollViewGo.GetComponent<UIPanel>().clipRange = clipRange;
        _scrollViewGo.transform.localPosition = defaultPos;
        
        _scrollView.DisableSpring();
    }

    /// <summary>
    /// Makes the current scroll state the new origin for later resets and layouts.
    /// </summary>
    public void RefreshScrollDefault()
    {
        defaultPos = _scrollViewGo.transform.localPosition;
        defaultPanel = _panel.clipRange;
    }

    public VerticalScrollCell GetScrollData(int index)
    {
        // Returns null for an index past the end of the list.
        if (index >= _scrollViewItemList.Count)
        {
            return null;
        }

        return _scrollViewItemList[index];
    }

    public int GetScrollDataCount()
    {
        return _scrollViewItemList.Count;
    }

    public void Repositioning()
    {
        if (_scrollViewItemList.Count == 0)
        {
            return;
        }

        int curLine = 0;
                
        // topY is the top edge of the clip area minus half a cell and one gap, and leftX is the
        // left edge plus the same. With a 600 by 400 clip, scale 1, zero default offset, 100 by 80
        // cells and a gap of 10, topY = 200 - 40 - 10 = 150 and leftX = -300 + 50 + 10 = -240.
        float topY = _panel.clipRange.w / 2.0f * _panel.transform.localScale.y + defaultPanel.y - _scrollViewItemList[0].height / 2 - _scrollViewItemList[0].Gap.y;
        float leftX = -_panel.clipRange.z / 2.0f * _panel.transform.localScale.x + defaultPanel.x + _scrollViewItemList[0].width / 2 + _scrollViewItemList[0].Gap.x;
		if (maxPerLine == 0) leftX = 0.0f;
        Vector3 scrollCenter = new Vector3(leftX, topY, 0.0f);

        // With maxPerLine 3, cell 4 sits in column 1 and row 1. In the example above it therefore
        // goes to (-240 + 110, 150 - 90) = (-130, 60). Each cell keeps its own z.
        for (int i = 0; i < _scrollViewItemList.Count; i++)
        {
            float curZ = _scrollViewItemList[i].GetGameObject().transform.localPosition.z;
            float x = (_scrollViewItemList[i].width + _scrollViewItemList[i].Gap.x) * curLine;
            float y = i == 0 ? 0 : CalculationHeight(i);
            Vector3 pos = new Vector3(x, y, curZ);
            pos += scrollCenter;
            _scrollViewItemList[i].Pos = pos;
            

            if(Application.isPlaying)
            {
                // In play mode the cell springs to its place; in the editor its position is set
                // directly.
                SpringPosition.Begin( _scrollViewItemList[i].GetGameObject(), pos, 15);
            }
            else
            {
                _scrollViewItemList[i].GetGameObject().transform.localPosition = pos;
            }
            
			if (maxPerLine > 0) if (++curLine >= maxPerLine) curLine = 0;
        }
    }
    
    /// <summary>
    /// Same layout as Repositioning, but cells always snap into place without animation.
    /// </summary>
    public void DirectRepositioning()
    {
        if (_scrollViewItemList.Count == 0)
        {
            return;
        }
        
		int curLine = 0;
		float topY = _panel.clipRange.w / 2.0f * _panel.transform.localScale.y + defaultPanel.y - _scrollViewItemList[0].height / 2 - _scrollViewItemList[0].Gap.y;
		float leftX = -_panel.clipRange.z / 2.0f * _panel.transform.localScale.x + defaultPanel.x + _scrollViewItemList[0].width / 2 + _scrollViewItemList[0].Gap.x;
		if (maxPerLine == 0) leftX = 0.0f;
		Vector3 scrollCenter = new Vector3(leftX, topY, 0.0f);
        
        for (int i = 0; i < _scrollViewItemList.Count; i++)
        {
			float curZ = _scrollViewItemList[i].GetGameObject().transform.localPosition.z;
			float x = (_scrollViewItemList[i].width + _scrollViewItemList[i].Gap.x) * curLine;
			float y = i == 0 ? 0 : CalculationHeight(i);
			Vector3 pos = new Vector3(x, y, curZ);
			pos += scrollCenter;
            _scrollViewItemList[i].Pos = pos;
            _scrollViewItemList[i].GetGameObject().transform.localPosition = pos;
            
			if (maxPerLine > 0) if (++curLine >= maxPerLine) curLine = 0;
        }       
    }

    private float CalculationHeight(int curIndex)
    {
        float height = 0;
        
		// In a grid, every row counts as tall as the given cell plus that cell's gap.
		if (maxPerLine > 0)
		{
			height = (_scrollViewItemList[curIndex].height + _scrollViewItemList[curIndex].Gap.y) * (curIndex/maxPerLine);
			
			return -height;
		}
		
        // In a single column, each step adds half of each neighbouring cell's height plus the gap
        // of curIndex. Heights 80, 60 and 100 with a gap of 10 give cell 2 an offset of (40 + 30 +
        // 10) + (30 + 50 + 10) = 170, returned as -170.
        for (int i = 1; i <= curIndex; i++)
        {                              
            height += _scrollViewItemList[i - 1].height / 2.0f + _scrollViewItemList[i].height / 2.0f + _scrollViewItemList[curIndex].Gap.y;              
        }
        
        return -height;    
    }

    private class ListSort : IComparer<VerticalScrollCell>
    {
        SortOption option;
        Friend.FRIEND_TYPE friendType;

        public ListSort(SortOption _option, Friend.FRIEND_TYPE _friendType)
        {
            option = _option;
            friendType = _friendType;
        }

        /// <summary>
        /// Looks up each cell's friend data by its Index in the chosen list. 이름순 orders by _sid,
        /// then by _level ascending. 최근접속 puts the latest _last_login_date first, then orders by
        /// _level ascending. Invalid treats every pair as equal.
        /// </summary>
        int IComparer<VerticalScrollCell>.Compare(VerticalScrollCell c1, VerticalScrollCell c2)
        {
            int ret = 0;

            Friend.FriendData data1 = Friend.GetFriendData(c1.Index, friendType);
            Friend.FriendData data2 = Friend.GetFriendData(c2.Index, friendType);

            if (option == SortOption.이름순)
            {
                ret = data1._sid.CompareTo(data2._sid);

                if (ret == 0)
                {
                    ret = data1._level.CompareTo(data2._level);
                }
            }
            else if (option == SortOption.최근접속)
            {
                ret = -data1._last_login_date.CompareTo(data2._last_login_date);

                if (ret == 0)
                {
                    ret = data1._level.CompareTo(data2._level);
                }
            }
            
            return ret;
        }
    }

    public void Sort(Friend.FRIEND_TYPE friendType, SortOption sortOption = SortOption.Invalid)
    {
        if (_scrollViewItemList.Count == 0)
        {
            return;
        }

        if (sortOption == SortOption.Invalid)
        {
            return;
        }

        // List.Sort is not stable, so cells that compare equal may change order.
        _scrollViewItemList.Sort(new VerticalScroll.ListSort(sortOption, friendType));

        Repositioning();
    }
}
