/*
 * Tracks registered back buttons and, when Escape is pressed while the waiting popup is hidden and
 * the stage is not changing, clicks the button on top. Update must be called every frame. The
 * button is picked by scanning the list for buttons that are active in the hierarchy, preferring a
 * higher Layer and then a higher Depth.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BackButtonMgr
{
    List<BackButton> _backBtnList = new List<BackButton>();

    /// <summary>
    /// Duplicate registrations are ignored, so each button appears in the list at most once.
    /// </summary>
    public void AddBackBtn(BackButton btn)
    {
        if (_backBtnList.Contains(btn) == false)
        {
            _backBtnList.Add(btn);
        }
    }

    public void DelBackBtn(BackButton btn)
    {
        if (_backBtnList.Contains(btn) == true)
        {
            _backBtnList.Remove(btn);
        }
    }

    public void Update()
    {
		if (CommonUi._waitingPopup.activeSelf) return;
        if (Input.GetKeyDown(KeyCode.Escape) && Pj1._gameMgr._stageMgr.IsChange() == false )
        {
			if(CommonUi._waitingPopup.activeSelf) return;
			
            OnClickBackBtn();
        }
    }

    void OnClickBackBtn()
    {
        BackButton max = null;
        // When two buttons share both Layer and Depth, the one registered earlier wins. If no
        // button is active, nothing is clicked.
        for (int i = 0; i < _backBtnList.Count; i++)
        {
            if (_backBtnList[i].gameObject.activeInHierarchy)
            {
                if (max == null)
                {
                    max = _backBtnList[i];
                }
                else if (max == _backBtnList[i]);
                else if (_backBtnList[i].Layer > max.Layer)
                {
                    max = _backBtnList[i];
                }
                else if (_backBtnList[i].Layer == max.Layer)
                {
                    if (_backBtnList[i].Depth > max.Depth)
                    {
                        max = _backBtnList[i];
                    }
                }
            }
        }

        if(max != null)
        {
            max.Click();
        }
    }

}
