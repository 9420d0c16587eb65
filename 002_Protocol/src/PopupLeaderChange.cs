/*
 * Popup for choosing a team leader from up to five members. Each LeaderChangeCell gets the Leader
 * panel's View as its view handler, so clicking a slot shows that hero in the panel. Bn_Ok reports
 * the id of whichever hero the panel shows last. Init hides the page and puts it on layer 20.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupLeaderChange
{
    public delegate void OnChangeHandle(uint id);
    private OnChangeHandle _onChangeHandler = null;

    private bool _isActive = false;
    private GameObject _pageGo = null;

    private Leader _leader;
    private List<LeaderChangeCell> _heroCellList;

    public PopupLeaderChange() { }

    public void Init(GameObject pageGo, OnChangeHandle onChangeHandler)
    {
        _pageGo = pageGo;
        _pageGo.SetActive(false);

        NGUITools.SetLayer(_pageGo, 20);

        _onChangeHandler = onChangeHandler;

        _leader = new Leader();
        _leader.Init(_pageGo.transform.Find("Leader").gameObject);

        _heroCellList = new List<LeaderChangeCell>();

        // Expects children Hero_0 to Hero_4 under the page.
        for (int i = 0; i < 5; ++i)
        {
            string name = string.Format("Hero_{0}", i);
            LeaderChangeCell cell = new LeaderChangeCell();
            cell.Init(_pageGo.transform.Find(name).gameObject, _leader.View);
            _heroCellList.Add(cell);
        }
    }

    public void Uninit()
    {
        for(int i=0; i<_heroCellList.Count; ++i)
        {
            _heroCellList[i].Uninit();
        }
        _heroCellList.Clear();

        _onChangeHandler = null;

        _leader.Uninit();
        _leader = null;

        _pageGo = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// The panel starts with the team's current leader. Slots past the member count get id 0, and
    /// Draw hides any slot whose lookup produced no hero.
    /// </summary>
    public void Active(TeamData.Team team)
    {
        _isActive = true;

        HeroData.Hero leaderHero = GameData._heroData.GetHeroData(team._leaderHeroId);

        _leader.View(leaderHero);

        for (int i = 0; i < _heroCellList.Count; ++i)
        {
            if (i < team._dpHeroList.Count)
            {
                _heroCellList[i].SetData(team._dpHeroList[i]._id, team._leaderHeroId == team._dpHeroList[i]._id);
            }
            else
            {
                _heroCellList[i].SetData(0, false);
            }

            _heroCellList[i].Draw();
        }

        _pageGo.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _pageGo.SetActive(false);        
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;

        switch (uiObj.name)
        {
            // Reports the id before hiding, the reverse of the order LeaderChange uses.
            case "Bn_Ok":
                if(_onChangeHandler != null)
                    _onChangeHandler(_leader.Hero._id);

                Deactive();
                break;

            case "Bn_Cancel":
                Deactive();
                break;

            default:
                break;
        }

        // Every click, including Bn_Ok and Bn_Cancel, also goes to all slots; the slots act only
        // on objects named with Hero_.
        for (int i = 0; i < _heroCellList.Count; ++i)
        {
            _heroCellList[i].OnClick(uiObj);
        }
    }
}
