/*
 * Confirmation dialog for a leader swap. Active shows the current and proposed leaders in two
 * Leader panels, with a title built from the new leader's name. Bn_Ok hides the dialog and reports
 * the new leader's id. Init hides it and moves its objects two layers above their current layer.
 */
using UnityEngine;

public class LeaderChange
{
    public delegate void OnChangeHandle(uint id);
    private OnChangeHandle _onChangeHandler = null;
    private bool _isActive = false;
    private GameObject go;
    private Leader _before;
    private Leader _after;

    private UILabel lbl_title;

    public LeaderChange() { }

    public void Init(GameObject _go, OnChangeHandle onChangeHandler)
    {
        go = _go;
        go.SetActive(false);
        NGUITools.SetLayer(go, go.layer + 2);

        _onChangeHandler = onChangeHandler;

        lbl_title = go.transform.Find("Label_Title").GetComponent<UILabel>();

        _before = new Leader();
        _before.Init(go.transform.Find("Leader_Before").gameObject);
        _after = new Leader();
        _after.Init(go.transform.Find("Leader_After").gameObject);
    }

    public void Uninit()
    {
        _before.Uninit();
        _after.Uninit();

        _before = null;
        _after = null;

        lbl_title = null;

        go = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// leader_after must be non-null because its code is read for the title; leader_before may be
    /// null, which blanks the left panel.
    /// </summary>
    public void Active(HeroData.Hero leader_before, HeroData.Hero leader_after)
    {
        _isActive = true;

        _before.View(leader_before);
        _after.View(leader_after);

        string name = TableData.GetStr("db_hero", leader_after._code.ToString(), "name");
        string title = string.Format(TableData.GetStr("db_text_ui", "msg_leader_change", "text"), name);

        lbl_title.text = title;

        go.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;

        go.SetActive(false);  
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;

        switch (uiObj.name)
        {                        
            case "Bn_Cancel":
                Deactive();
                break;

            // Hides first, then reports the id of the hero shown in the after panel.
            case "Bn_Ok":
                Deactive();

                if (_onChangeHandler != null)
                    _onChangeHandler(_after.Hero._id);
                break;
        }
    }
}
