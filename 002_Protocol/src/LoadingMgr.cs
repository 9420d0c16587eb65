/*
 * Shows the database load progress of Pj1._gameMgr on a slider and label: Start shows the slider
 * and calls StartInit, Update copies GetInitValue into the slider each frame, and the slider hides
 * once IsInit reports done.
 */
using UnityEngine;

public class LoadingMgr
{
    private GameObject _pageUi = null;

    private UISlider _loadingSlider;
    private UILabel _loadingLabel;

    public bool IsEnd()
    {
        return Pj1._gameMgr.IsInit();
    }

    public void Init(GameObject page)
    {
        _pageUi = page;

        _loadingSlider = _pageUi.GetComponent<UISlider>();
        UiUtil.SetUiLayer(_loadingSlider.gameObject.transform, _pageUi.layer + 1);

        _loadingSlider.gameObject.SetActive(false);

        _loadingLabel = _loadingSlider.transform.FindChild("Label_Count").GetComponent<UILabel>();
    }

    public void Start()
    {
        _loadingLabel.text = "Loading...";

        _loadingSlider.gameObject.SetActive(true);

        Pj1._gameMgr.StartInit();
    }

    public void Update()
    {
        _loadingSlider.value = Pj1._gameMgr.GetInitValue();

        // The value is truncated to a whole percent, e.g. 0.437 shows 43%.
        int count = (int)(_loadingSlider.value * 100f);

        _loadingLabel.text = "Database Loading : " + count + "%";

        if (IsEnd())
        {
            _loadingSlider.gameObject.SetActive(false);
        }
    }
}
