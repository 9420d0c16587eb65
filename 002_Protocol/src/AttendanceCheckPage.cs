/*
 * Builds the attendance popup from a prefab, creates one AttendancePrize for each child of its
 * "slot" node, and shows the popup either at once or later through the tutorial event player's end
 * callback while a tutorial is running. Init must run before Active, because ActiveObject does
 * nothing while the page object is null. Uninit tears the prizes down, destroys the page and
 * clears that callback. A click on any button while the popup is shown hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttendanceCheckPage
{
    bool _isActive = false;
    List<AttendancePrize> _prizeList = new List<AttendancePrize>();
    
    GameObject _pageGo;
    GameObject _sample;
    
    #region IPage
    public void Init()
    {
        _pageGo = Util.AddUiPage((int)EnumCollection.PanelName.PopUpPanel, "UiPage/Popup/UI_EventPopup_present");
        _pageGo.SetActive(false);
        
        _sample = _pageGo.transform.Find("sample").gameObject;
        _sample.SetActive(false);
        
        Transform slotParent = _pageGo.transform.Find("slot");
        
        // Slots are looked up by name from slot_001 to slot_N, where N is the child count, so
        // every child must follow that numbering; with 3 children the names are slot_001, slot_002
        // and slot_003.
        for(int i=1; i<=slotParent.childCount; i++)
        {
            string prize_name = string.Format("slot_{0:000}", i);
        
            AttendancePrize prize = new AttendancePrize();
            prize.Init(_sample, slotParent.Find(prize_name).gameObject);
            _prizeList.Add(prize);
            
            // A slot's effect is put one layer above the page's layer, but only when that slot has
            // an FX_Effect child.
            if(slotParent.Find(prize_name + "/FX_Effect") != null) {
                NGUITools.SetLayer(slotParent.Find(prize_name + "/FX_Effect").gameObject, _pageGo.layer + 1);
            }
        }
    }
   
    public void Uninit()
    {
        for(int i=0; i < _prizeList.Count; i++)
        {
            _prizeList[i].Uninit();
        }
        
        _prizeList.Clear();
        _sample = null;
    
        GameObject.Destroy(_pageGo);
        _pageGo = null;
        
        if (Pj1._tutorialMgr != null){
            Pj1._tutorialMgr.GetTutorialEventPlayer()._endFeedBackFunc = null;
        }
    }
    
    public bool IsActive()
    {
        return _isActive;
    }
    
    public void Active()
    {
        // While a tutorial runs, the popup is not shown now; FeedBackStart is registered as the
        // tutorial player's end callback.
        if (Pj1._tutorialMgr != null && Pj1._tutorialMgr.IsStartTutorial() == true) {
            Pj1._tutorialMgr.GetTutorialEventPlayer()._endFeedBackFunc = FeedBackStart;
        } else {
            ActiveObject();
        }
    }
    #endregion    
    
    private void ActiveObject()
    {
        if(_pageGo == null) {
            return;
        }
        
        _isActive = true;
        
        // The heading is a format string from the text table, with the last attendance day filled
        // in as {0}.
        string str = string.Format(TableData.GetStr("db_text_ui", "cur_attendance", "text"), GameData._attendanceData.LastDay);
        
        UILabel lbl_curDay = _pageGo.transform.Find("title/Label_text_001").GetComponent<UILabel>();
        lbl_curDay.text = str;
        
        for(int i=0; i < _prizeList.Count; i++)
        {
            // Days are 1-based, so list index 0 draws day 1.
            _prizeList[i].Draw(i + 1);
        }
        _pageGo.SetActive(_isActive);
    }
    
    public void FeedBackStart()
    {
        if (Pj1._tutorialMgr != null)
        {
            // The callback re-registers itself and keeps waiting in two cases: the final tutorial
            // step is pending (the step is not -1 and PublicCheckFinalTutorialStep is true), or a
            // page other than CampMainPage is current.
            if( (TutorialGlobalData._final_Tutorial_Client_Step != -1 && Pj1._tutorialMgr.PublicCheckFinalTutorialStep()) 
                || ( Pj1._gameMgr._stageMgr._curStage._curPage != null && Pj1._gameMgr._stageMgr._curStage._curPage.GetPageName() != "CampMainPage" ) ) {
                Pj1._tutorialMgr.GetTutorialEventPlayer()._endFeedBackFunc = FeedBackStart;
                return;
            }
        }
        
        // The callback is cleared before showing, so the popup appears only once.
        Pj1._tutorialMgr.GetTutorialEventPlayer()._endFeedBackFunc = null;
        ActiveObject();
    }
    
    public void Deactive()
    {
        _isActive = false;
        _pageGo.SetActive(_isActive);
    }
    
    #region OnClick
    public void OnClick(GameObject uiObj)
    {
        if( IsActive() == false ) {
            return;
        }
        
        // Any button hides the popup; neither switch case does anything more.
        Deactive();
        
        switch(uiObj.name)
        {
            case "Bn_AttendanceCheck_Close":
                break;
                
            default:
                break;
        }
    }
    #endregion
}
