/*
 * Runs the limited-sale event popup. The first Active builds the page from a prefab, wraps three
 * package slots with OnClickProduct as their buy callback and creates the nested confirm popup.
 * Every Active then reloads the rejection option, speech, remaining-purchase text and slot
 * contents, and locks camp dragging. Update rewrites the period label while the popup is open.
 * OnClick sends each click to the confirm popup, the close and rejection buttons, and every slot.
 * A slot's buy click opens the confirm popup for that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupLimitedSale
{
    private bool _isActive = false;
    /// <summary>
    /// The "don't show again" state. It is loaded from OptionConfig on each Active and saved on
    /// Deactive.
    /// </summary>
    private bool _rejection = false;
    private int _selectedId = 0;
    /// <summary>
    /// Makes page creation lazy, so CreateLimitedSalePage runs only on the first Active.
    /// </summary>
    private bool _init = false;

    private AiraEventIcon _eventAiraIcon = null;
    private GameObject _pageGo = null;					// host UiPageGo
    private GameObject _check_rejection = null;	// 다시보지 않기 체크
    private List<LimitedSaleProduct> _productList = new List<LimitedSaleProduct>();
    private UILabel lbl_time = null;						// 사용기간
    private UILabel lbl_desc = null;						// 설명
    private Balloon _balloon = null;

    private PopupConfirmLimitedSale _popupConfirmLimitedSale = null;

    public PopupLimitedSale()
    {
    }

    public void Init()
    {		
    }

    private void CreateLimitedSalePage()
    {
        _pageGo = Util.AddUiPage(15, "UiPage/Popup/UI_EventPopup_Aira_001", true, true, true, true);
        // The page stays hidden until Active has filled it.
        _pageGo.SetActive(false);

        GameObject airaGo = _pageGo.transform.Find("character").gameObject;
        // Puts the character subtree one layer above the page.
        NGUITools.SetLayer(airaGo, _pageGo.layer + 1);

        _check_rejection = _pageGo.transform.Find("contents/Bn_Rejection/Sprite_check").gameObject;
        _check_rejection.SetActive(false);
        lbl_time = _pageGo.transform.Find("contents/title/Label_text_001").GetComponent<UILabel>();

        lbl_desc = _pageGo.transform.Find("contents/Label_Text_001").GetComponent<UILabel>();
        _balloon = _pageGo.transform.Find("character/NPC_Talk").GetComponent<Balloon>();

        for (int i = 0; i < 3; i++)
        {
            string slotname = string.Format("contents/slot_Package{0:000}", i + 1);
            LimitedSaleProduct item = new LimitedSaleProduct();
            item.Init(i, _pageGo.transform.Find(slotname).gameObject, OnClickProduct);
            _productList.Add(item);
        }
        _popupConfirmLimitedSale = new PopupConfirmLimitedSale();
        _popupConfirmLimitedSale.Init(_pageGo.transform.Find("popup_confirm").gameObject);
    }

    /// <summary>
    /// Also works if the page was never created, because the confirm popup and the page are checked
    /// for null.
    /// </summary>
    public void Uninit()
    {
        _eventAiraIcon = null;
        lbl_time = null;
        lbl_desc = null;
        _balloon = null;
        for (int i = 0; i < _productList.Count; ++i)
        {
            _productList[i].Uninit();
        }
        _productList.Clear();

        if (_popupConfirmLimitedSale != null)
            _popupConfirmLimitedSale.Uninit();
        _popupConfirmLimitedSale = null;

        if (_pageGo != null)
        {
            Object.Destroy(_pageGo);
            _pageGo = null;
        }
    }

    public bool IsActive() { return _isActive; }

    public void Active(AiraEventIcon eventAiraIcon)
    {
        if (!_init)
        {
            _init = true;
            CreateLimitedSalePage();
        }
        _eventAiraIcon = eventAiraIcon;
        _isActive = true;
        // Stays locked while the popup is open; Deactive releases it.
        CampMainPage.dragLock = true;

        _rejection = OptionConfig.GetRejectionLimitedSale();
        DrawRejectionCheck();

        string tmpDesc = TableData.GetStr("db_text_ui", "aira_proposition_speech", "text");
        _balloon.SetSpeach(tmpDesc);

        string tmpWarningDesc = TableData.GetStr("db_text_ui", "aira_proposition_warning", "text");
        // Remaining purchases are PackageCount minus CurPurchaseCount; 3 packages with 1 bought
        // shows 2.
        string tmpRemainCount = string.Format(TableData.GetStr("db_text_ui", "remain_count", "text"), GameData._limitedSaleData.PackageCount - GameData._limitedSaleData.CurPurchaseCount);
        lbl_desc.text = string.Format("{0} {1}", tmpWarningDesc, tmpRemainCount);

        ProductDraw();

        _pageGo.SetActive(_isActive);
    }

    /// <summary>
    /// Needs the page and confirm popup, so Active must have run at least once.
    /// </summary>
    public void Deactive()
    {
        _isActive = false;
        _selectedId = 0;
        CampMainPage.dragLock = false;
        OptionConfig.SetRejectionLimitedSale(_rejection);
        _pageGo.SetActive(_isActive);
        _popupConfirmLimitedSale.Deactive();

        // Once rejection is ticked, closing also hides the event icon.
        if (_rejection)
            _eventAiraIcon.Deactive();
    }

    public void ProductDraw()
    {
        for (int i = 0; i < _productList.Count; ++i)
        {
            _productList[i].Draw();
        }
    }

    /// <summary>
    /// While the popup is open, the owner is expected to call this each frame. With less than a day
    /// left it shows an hours, minutes, seconds countdown; otherwise it shows the end date's month,
    /// day and hour.
    /// </summary>
    public void Update()
    {
        if (!IsActive())
            return;

        string tmpTime = TableData.GetStr("db_text_ui", "available_period", "text");
        System.TimeSpan timeRemain = Util.GetRemainingTimeSpan(GameData._limitedSaleData.EndDate);
        // Days is 0 for anything under 24 hours, so 23:59:59 left still shows the countdown.
        if (timeRemain.Days < 1)
        {
            string tmpRemainTime = string.Format(TableData.GetStr("db_text_ui", "remain_time_hour_min_sec", "text"), timeRemain.Hours, timeRemain.Minutes, timeRemain.Seconds);
            tmpTime = string.Format("{0} : {1}", tmpTime, tmpRemainTime);
        }
        else
        {
            System.DateTime dt = Util.GetDateTime(GameData._limitedSaleData.EndDate);
            string tmpRemainDate = string.Format(TableData.GetStr("db_text_ui", "limited_date_month_day_hour", "text"), dt.Month, dt.Day, dt.Hour);
            tmpTime = string.Format("{0} : ({1})", tmpTime, tmpRemainDate);
        }

        // Assigning only on change avoids setting the label text again every frame.
        if (lbl_time.text != tmpTime)
            lbl_time.text = tmpTime;
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;

        // The confirm popup sees every click first and ignores clicks when it is closed. The click
        // is not consumed, so the same object is also matched below.
        _popupConfirmLimitedSale.OnClick(uiObj);

        switch (uiObj.name)
        {
            case "Bn_Close_Aira_EventPopup":
                Deactive();
                break;
            // One click flips the option and closes the popup, and Deactive saves the new value.
            case "Bn_Rejection":
                _rejection = !_rejection;
                DrawRejectionCheck();
                Deactive();
                break;						
        }

        // Each slot checks for itself whether the click hit its own buy button.
        for (int i = 0; i < _productList.Count; ++i)
        {
            _productList[i].OnClick(uiObj);
        }
    }

    private void OnClickProduct(int index)
    {
        _popupConfirmLimitedSale.Active(index);
    }

    private void DrawRejectionCheck()
    {
        _check_rejection.SetActive(_rejection);
    }
}
