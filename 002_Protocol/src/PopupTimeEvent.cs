/*
 * Shows a timed bonus event popup for either a silver rate or an experience rate. Init caches the
 * labels and icons and hides the popup. Active fills the texts for the event type, locks dragging
 * on the camp main page and shows the remaining time. UpdateTime refreshes that time and calls
 * Deactive once the remaining time comes back null, which also unlocks dragging.
 */
using UnityEngine;

public class PopupTimeEvent
{
	// 영역
	bool _isActive = false;
	// 종료일시
	long _end_time;

	// UI
	GameObject _go;

	GameObject silverGo;
	GameObject expGo;
	UILabel lbl_title;
	UILabel lbl_desc_1;
	UILabel lbl_desc_2;
	UILabel lbl_remain_time;

	// Method
	public PopupTimeEvent()
	{
	}

	// Init
	public void Init(GameObject go)
	{
		_go = go;
		_go.SetActive(false);

		silverGo = _go.transform.Find("Icon/Icon_Silver").gameObject;
		expGo = _go.transform.Find("Icon/Icon_EXP").gameObject;

		silverGo.SetActive(false);
		expGo.SetActive(false);

		lbl_title = _go.transform.Find("title/Label").GetComponent<UILabel>();
		lbl_desc_1 = _go.transform.Find("Description/description_001").GetComponent<UILabel>();
		lbl_desc_2 = _go.transform.Find("Description/description_002").GetComponent<UILabel>();
		lbl_remain_time = _go.transform.Find("Time/Label_Time").GetComponent<UILabel>();

		// The shop effect is put one layer above the popup's own layer.
		NGUITools.SetLayer(_go.transform.Find("Icon/shop_effect").gameObject, _go.layer + 1);
	}

	public void Uninit()
	{
		lbl_title = null;
		lbl_desc_1 = null;
		lbl_desc_2 = null;
		lbl_remain_time = null;

		silverGo = null;
		expGo = null;
		_go = null;
	}

	public void SetLayer(int layer)
	{
		// NGUITools.SetLayer applies to the whole hierarchy, so this also puts the shop effect on
		// the same layer as the rest.
		NGUITools.SetLayer(_go, layer);
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active(EventData.Event _event)
	{
		_isActive = true;
		_end_time = _event.end_time;

		CampMainPage.dragLock = true;

		string title = string.Empty;
		string desc1 = string.Empty;
		string desc2 = string.Empty;
		// If the event is neither silver nor exp, all three texts stay empty and both icons are
		// hidden.
		if (_event.IsSilver)
		{
			title = TableData.GetStr("db_text_ui", "event_time_silver_title", "text");
			desc1 = string.Format(TableData.GetStr("db_text_ui", "event_time_silver_desc", "text"), _event.silver_rate);

			desc2 = string.Format("{0}, {1}, {2}, {3}", TextMacro.TextUI.Text_모험,
                                                TextMacro.TextUI.Text_원정,
                                                TextMacro.TextUI.Text_파견,
                                                TextMacro.TextUI.Text_투기장);

			// The rate is shown with a plus sign, so a silver_rate of 20 reads +20.
			string strSilver = string.Format("+{0}", _event.silver_rate);
			silverGo.transform.Find("Label_num").GetComponent<UILabel>().text = strSilver;
		}
		else if (_event.IsExp)
		{
			title = TableData.GetStr("db_text_ui", "event_time_exp_title", "text");
			desc1 = string.Format(TableData.GetStr("db_text_ui", "event_time_exp_desc", "text"), _event.exp_rate);
			
            // The exp description lists one more mode than the silver one.
            desc2 = string.Format("{0}, {1}, {2}, {3}, {4}", TextMacro.TextUI.Text_모험,
                                                        TextMacro.TextUI.Text_원정,
                                                        TextMacro.TextUI.Text_파견,
                                                        TextMacro.TextUI.Text_투기장,
                                                        TextMacro.TextUI.Text_현상수배);

            string strExp = string.Format("+{0}", _event.exp_rate);
			expGo.transform.Find("Label_num").GetComponent<UILabel>().text = strExp;
		}

		silverGo.SetActive(_event.IsSilver);
		expGo.SetActive(_event.IsExp);

		lbl_title.text = title;
		lbl_desc_1.text = desc1;
		lbl_desc_2.text = desc2;

		// The time label is filled before the popup is shown; if the event has already ended,
		// UpdateTime calls Deactive and the popup stays hidden.
		UpdateTime();

		_go.SetActive(_isActive);
	}

	public void Deactive()
	{
		_isActive = false;
		_end_time = 0;

		// Dragging is unlocked however the popup closes, whether by the owner or by the timer
		// running out.
		CampMainPage.dragLock = false;

		_go.SetActive(_isActive);
	}

	public void UpdateTime()
	{
		if (IsActive() == false) return;

		string time = Util.GetRemainingTimeSimple(_end_time.ToString());
		if (time == null)
		{
			Deactive();
		}
		else
		{
			lbl_remain_time.text = time;
        }
	}
}
