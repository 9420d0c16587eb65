/*
 * An item list panel with Stock and HeroEquip views, built on a VerticalScroll of
 * BlacksmithItemListCell cells, five to a row. SetData grows the cell pool to the list size,
 * activates one cell per item and deactivates the rest. When more than ten cells are missing, the
 * work runs as a coroutine behind the waiting popup. The select handler is stored so that cells
 * activated later get it too. A ScrollViewFeedBackComponent on the scroll view receives the search
 * range and is enabled only for Stock. Init must run before any other call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlacksmithItemListView : MonoBehaviour
{
    /// <summary>
    /// The root objects for the two views and an enabled/disabled button pair for each.
    /// </summary>
    GameObject go, stockGo, heroGo, btn_stock_on, btn_stock_off, btn_hero_on, btn_hero_off;
    
    public View ViewType { get; set; }

    VerticalScroll _itemListScroll;
    
    /// <summary>
    /// The list last passed to SetData, held by reference and indexed by GetItemData.
    /// </summary>
    List<ItemData.Item> _itemDataList;
    
    /// <summary>
    /// Stored so that cells which get a new CommonItem in SetData receive the handler again.
    /// </summary>
    CommonItem.OnSelectEventHandler _itemHandler;
    
    ScrollViewFeedBackComponent _scrollFeedBack;
    
    
    #region IPage
    public void Init(GameObject _go)   
    {
        go = _go;
        go.SetActive(true);
        
        stockGo = go.transform.Find("StockItemView").gameObject;
        heroGo = go.transform.Find("HeroEquipView").gameObject;
        btn_stock_on = go.transform.Find("ListView_Bn/Bn_Stock_Enable").gameObject;
        btn_stock_off = go.transform.Find("ListView_Bn/Bn_Stock_Disable").gameObject;
        btn_hero_on = go.transform.Find("ListView_Bn/Bn_Hero_Enable").gameObject;
        btn_hero_off = go.transform.Find("ListView_Bn/Bn_Hero_Disable").gameObject;
        
        GameObject scrollViewGo = go.transform.Find("ScrollView").gameObject;
        
        // The cell parent under the scroll view, handed to the feedback component with the scroll
        // view.
        GameObject fixed_parent_go = scrollViewGo.transform.FindChild("scroll_view_item_parent").gameObject;
        
        _itemListScroll = new VerticalScroll();
        // Set before Init: five cells per row.
        _itemListScroll.maxPerLine = 5;
        _itemListScroll.Init(go.transform.Find("ScrollView").gameObject);

        
        _scrollFeedBack = scrollViewGo.AddComponent<ScrollViewFeedBackComponent>();
        
        if(_scrollFeedBack != null)
        {
            _scrollFeedBack.Init(scrollViewGo.GetComponent<UIScrollView>(), fixed_parent_go);
        }
    }

    public void Uninit()
    {
        _itemHandler = null;
        
        _itemListScroll.ClearItem(true);
        _itemListScroll = null;
        
        if(_itemDataList != null) {
            // Clear empties the very list given to SetData, which a caller may also hold.
            _itemDataList.Clear();
        }
        
        go = null;
        stockGo = null;
        heroGo = null;
        btn_stock_on = null;
        btn_stock_off = null;
        btn_hero_on = null;
        btn_hero_off = null;
    }
    
    public bool IsActive { get; set; }
    
    public void Active()
    {   
        IsActive = true;
        go.SetActive(true);
    }
    
    public void Deactive()
    {
        IsActive = false;
        go.SetActive(false);
    }
    #endregion
    
    public void OnClick(GameObject uiObj)   
    {
        switch(uiObj.name)
        {
            default:
                break;
        }
    }

    public void ViewChange(View _view)
    {
        ViewType = _view;

        // Each view shows its enabled button when selected and its disabled button otherwise.
        btn_stock_on.SetActive(ViewType == View.Stock);
        btn_stock_off.SetActive(ViewType != View.Stock);
        btn_hero_on.SetActive(ViewType == View.HeroEquip);
        btn_hero_off.SetActive(ViewType != View.HeroEquip);
        
        stockGo.SetActive(ViewType == View.Stock);
        heroGo.SetActive(ViewType == View.HeroEquip);
        
        // Resetting the scroll, refreshing the clip range, zeroing momentum and removing any
        // SpringPanel stops the previous view's scroll motion from carrying over.
        _itemListScroll.SetScrollDefault();
        
        _scrollFeedBack.ReflashFirstClipRange();
        
        go.transform.Find("ScrollView").GetComponent<UIScrollView>().currentMomentum = Vector3.zero;
        SpringPanel springPanel = go.transform.Find("ScrollView").GetComponent<SpringPanel>();
        
        if(springPanel != null)
        {
            Destroy(springPanel);
        }
        
        if(ViewType == View.Stock)
        {
            _scrollFeedBack.enabled = true;
        }
        else
        {
            _scrollFeedBack.enabled = false;
        }
    }
    
    /// <summary>
    /// Extract mode shows only the stock list and hides all four view buttons.
    /// </summary>
    public void ViewExtract()
    {
        ViewType = View.Stock;

        btn_stock_on.SetActive(false);
        btn_stock_off.SetActive(false);
        btn_hero_on.SetActive(false);
        btn_hero_off.SetActive(false);
        
        stockGo.SetActive(true);
        heroGo.SetActive(false);
        
        _itemListScroll.SetScrollDefault();
        
        _scrollFeedBack.ReflashFirstClipRange();
        
        go.transform.Find("ScrollView").GetComponent<UIScrollView>().currentMomentum = Vector3.zero;
        SpringPanel springPanel = go.transform.Find("ScrollView").GetComponent<SpringPanel>();
        
        if(springPanel != null)
        {
            Destroy(springPanel);
        }
        _scrollFeedBack.enabled = true;
    }

    /// <summary>
    /// With no list given, this collects equipment whose _heroId matches and whose grade is
    /// strictly above item_grade. With the defaults, it keeps items with _heroId 0 and grade 1 or
    /// more.
    /// </summary>
    public void ItemView(uint heroId=0, List<ItemData.Item> itemList=null, int item_grade=0)
    {
        if(itemList == null)
        {
            itemList = new List<ItemData.Item>();
            
            foreach(ItemData.Item tItem in GameData._itemData._eqItemDataList)
            {   
                if(tItem._heroId == heroId && tItem._grade > item_grade){
                    itemList.Add(tItem);
                }
            }
        }
        
        SetSearchRange(0, itemList.Count);
        
        // The equip label is turned off for this list.
        SetData(itemList, false);
    }
    
    
    
    #region Utility
    /// <summary>
    /// Cells are only ever added, never removed; extra cells are deactivated. With 30 cells and 25
    /// items, no cell is created, 25 are activated and 5 are deactivated. The list must not be null
    /// despite its default, because its Count is read below.
    /// </summary>
    public void SetData(List<ItemData.Item> itemDataList=null, bool active_equipLabel=true, int heroLevel=0)
    {
        _itemDataList = itemDataList;
        
        if(itemDataList.Count > _itemListScroll.GetScrollDataCount()) {
            int i_Count = itemDataList.Count - _itemListScroll.GetScrollDataCount();
            
            // More than ten missing cells go through the coroutine so creation is spread over
            // frames. Ten or fewer are built now and placed with DirectRepositioning.
            if(i_Count > 10){
                StartCoroutine(SetDataCoroutine(itemDataList, active_equipLabel, heroLevel));
                return;
            } else {
                for(int i=0; i<i_Count; i++) {
                    BlacksmithItemListCell cell = new BlacksmithItemListCell();
                    // Index equals the current cell count, so new cells continue the numbering,
                    // and it is set before Init, which uses it in the slot name.
                    cell.Index = _itemListScroll.GetScrollDataCount();
                    cell.Init(go.transform.Find("ScrollView/ItemSlotSample").gameObject, go.transform.Find("ScrollView/scroll_view_item_parent").gameObject);
                    _itemListScroll.AddItem(cell);
                }
                _itemListScroll.DirectRepositioning();
            }
        }
        
        for(int i=0; i<_itemListScroll.GetScrollDataCount(); i++) {
            if(i < itemDataList.Count) {
                // Active creates the cell's CommonItem, so it must come before SetItem, which does
                // nothing on a cell without one.
                _itemListScroll.GetScrollData(i).Active();
                SetItem(i, itemDataList[i], active_equipLabel, heroLevel);
            } else {
                _itemListScroll.GetScrollData(i).Deactive();
            }
        }
        
        // The stored handler is applied again because Active gave each shown cell a new
        // CommonItem.
        SetItemSelectHandler();
    }
    
    IEnumerator SetDataCoroutine(List<ItemData.Item> itemDataList=null, bool active_equipLabel=true, int heroLevel=0)
    {
        CommonUi._waitingPopup.SetActive(true);
        // One frame passes so the waiting popup is visible before the work starts.
        yield return null;
        
        int addCount = itemDataList.Count - _itemListScroll.GetScrollDataCount();
        for(int i=0; i<addCount; i++) {
            BlacksmithItemListCell cell = new BlacksmithItemListCell();
            cell.Index = _itemListScroll.GetScrollDataCount();
            cell.Init(go.transform.Find("ScrollView/ItemSlotSample").gameObject, go.transform.Find("ScrollView/scroll_view_item_parent").gameObject);
            _itemListScroll.AddItem(cell);
            
            // The coroutine yields after cells 0, 5, 10 and so on, giving about five cells per
            // frame; 22 new cells yield five times.
            if(i % 5 == 0){   
                yield return null;
            }
        }
        _itemListScroll.Repositioning();
        
        for(int i=0; i<_itemListScroll.GetScrollDataCount(); i++) {
            if(i < itemDataList.Count) {
                _itemListScroll.GetScrollData(i).Active();
                SetItem(i, itemDataList[i], active_equipLabel, heroLevel);
            } else {
                _itemListScroll.GetScrollData(i).Deactive();
            }
            
            if(i % 5 == 0){   
                yield return null;
            }
        }
        
        // The handler is applied and the popup hidden only after every cell is filled.
        SetItemSelectHandler();
        
        CommonUi._waitingPopup.SetActive(false);
        yield return null;
    }
    
    public void SetItem(int index, ItemData.Item itemData = null, bool active_equipLabel=true, int heroLevel=0)
    {
        // The cast holds because SetData adds only BlacksmithItemListCell cells.
        BlacksmithItemListCell cell = _itemListScroll.GetScrollData(index) as BlacksmithItemListCell;
        cell.SetItem(itemData, active_equipLabel, heroLevel);
    }

    /// <summary>
    /// Applies the handler now to cells that hold a CommonItem, and stores it for cells activated
    /// later.
    /// </summary>
    public void SetSelectHandler(CommonItem.OnSelectEventHandler OnItemSelect)
    {
        _itemHandler = OnItemSelect;
        
        for(int i=0; i<_itemListScroll.GetScrollDataCount(); i++) {
            BlacksmithItemListCell cell = _itemListScroll.GetScrollData(i) as BlacksmithItemListCell;
            cell.SetSelectHandler(OnItemSelect);
        }
    }
    
    void SetItemSelectHandler()
    {
        if(_itemHandler != null)
        {
            for(int i=0; i<_itemListScroll.GetScrollDataCount(); i++) {
                BlacksmithItemListCell cell = _itemListScroll.GetScrollData(i) as BlacksmithItemListCell;
                cell.SetSelectHandler(_itemHandler);
            }
        }
    }
    #endregion
    
    public List<ItemData.Item> GetItemDataList()
    {
        return _itemDataList;
    }
    
    public ItemData.Item GetItemData(int index)
    {
        // The index must be from 0 to Count - 1; both bounds are checked through Util.Assert
        // before indexing.
        Util.Assert(index < _itemDataList.Count, string.Empty);
        Util.Assert(index >= 0, string.Empty);
        
        return _itemDataList[index];
    }
    
    public void SetSearchRange(int min, int max)
    {
        // The new range is followed by an immediate position update.
        _scrollFeedBack.SetSearchRange(min, max);
        _scrollFeedBack.UpdatePos();
    }
    
    public enum View
    {
        Stock,
        HeroEquip
    }
}
