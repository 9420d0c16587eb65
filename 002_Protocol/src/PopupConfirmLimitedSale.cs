/*
 * Confirmation dialog for buying one limited-sale package. Init hides it and wraps its three slot
 * objects as LimitedSaleProduct with no click callback. Active(index) shows and draws only the
 * chosen slot, sets the price and remembers the package id. A click then either sends the purchase
 * request or closes. Deactive hides all the slots as well, so a slot from an earlier Active does
 * not stay visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupConfirmLimitedSale
{
    private bool _isActive = false;
    private GameObject _go = null;					// host UiPageGo
    /// <summary>
    /// RequestBuyLimitedSale sends this id. The IsActive guard in OnClick means Active has set it
    /// first.
    /// </summary>
    private int _package_id = 0;
    private List<LimitedSaleProduct> _productList = new List<LimitedSaleProduct>();
    private UILabel lbl_price = null;						// 상품 가격

    public PopupConfirmLimitedSale()
    {
    }

    public void Init(GameObject go)
    {
        _go = go;
        _go.SetActive(false);
        lbl_price = _go.transform.Find("priceSlot/Label_price").GetComponent<UILabel>();
        for (int i = 0; i < 3; i++)
        {
            // Slot names are 1-based with three digits; i = 0 gives "Icon/slot_Package001". The
            // slot index stays 0-based to match package indices.
            string slotname = string.Format("Icon/slot_Package{0:000}", i + 1);
            LimitedSaleProduct item = new LimitedSaleProduct();
            item.Init(i, _go.transform.Find(slotname).gameObject, null);
            _productList.Add(item);
        }
        NGUITools.SetLayer(_go, _go.layer + 1);
    }

    public void Uninit()
    {		
        lbl_price = null;
        for (int i = 0; i < _productList.Count; ++i)
        {
            _productList[i].Uninit();
        }
        _productList.Clear();
        _go = null;
    }

    public bool IsActive() { return _isActive; }

    /// <summary>
    /// index must be 0 to 2 because it indexes _productList directly.
    /// </summary>
    public void Active(int index)
    {
        _isActive = true;
        LimitedSaleData.Package package = GameData._limitedSaleData.GetPackageFromIndex(index);
        _package_id = package.Id;
        _productList[index].Active();
        _productList[index].Draw();
        lbl_price.text = package.Price;
        _go.SetActive(_isActive);		
    }

    public void Deactive()
    {
        _isActive = false;
        for (int i = 0; i < _productList.Count; ++i)
        {
            _productList[i].Deactive();
        }
        _go.SetActive(_isActive);
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;

        // Any other object name closes the popup, as long as it is active.
        switch (uiObj.name)
        {
            case "Bn_Buy_Popup_Confirm":
                RequestBuyLimitedSale();
                break;
            case "Bn_Close_Popup_Confirm":
            default:
                Deactive();
                break;
        }
    }

    private void RequestBuyLimitedSale()
    {
        HtPurchase_limited_sale_buy.Request_limited_sale_buy(HtPID.GetPackageIdProductName(_package_id), OnBuyResult);
    }

    private void OnBuyResult(HtPurchase_limited_sale_buy.BuyResult result)
    {
    }
} // end of class
