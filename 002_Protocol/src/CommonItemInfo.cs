using UnityEngine;

/// <summary>
/// The item frame of a tooltip: the item's icon, name, grade, type and attributes, an optional
/// hero portrait and text, and up to three buttons (Bn_1..Bn_3) whose handlers get the tooltip.
/// </summary>
public class CommonItemInfo
{
	public delegate void OnClickHandler(CommonTooltip tooltip);

	CommonTooltip _tooltip;
	GameObject _tooltipGo;
	GameObject _frameGo;
	ItemData.Item _item;
	OnClickHandler[] _handlers;

	/// <summary>
	/// text1 is the frame's text, text2..text4 label the buttons of handler1..handler3 (a null
	/// text hides its button) and text5 is a note under them.
	/// </summary>
	public void Init(CommonTooltip tooltip, ItemData.Item item, string portrait, string text1, string text2, string text3, string text4, string text5,
	                 OnClickHandler handler1, OnClickHandler handler2, OnClickHandler handler3)
	{
		_tooltip = tooltip;
		_tooltipGo = tooltip.GetTooltipGo();
		_item = item;
		_handlers = new OnClickHandler[] { handler1, handler2, handler3 };
		_frameGo = CommonUi.SetFrame(_tooltipGo, ResourcesBundle.Load("UiObj/Frame_ItemInfo") as GameObject);
		Transform tr = _frameGo.transform;

		new HtItem().SetItem(tr.Find("Item").gameObject, item);
		EnchantInfoWidget.UpdateEnchantInfo(item, item._level, null, tr.Find("Info"), null);
		tr.Find("Info/Label_ReqLevel").GetComponent<UILabel>().text = string.Format("Lv {0}", ItemUtil.GetIntValue(item._code.ToString(), ItemUtil.DbAtrbBase.reqLv));

		tr.Find("Sprite_Portrait").gameObject.SetActive(portrait != null);
		if (portrait != null)
			Util.SetHeroThumb(tr.Find("Sprite_Portrait").GetComponent<UITexture>(), portrait, UIDrawCall.Clipping.AlphaClip);

		SetText(tr.Find("Label_Text"), text1);
		SetText(tr.Find("Label_Note"), text5);
		string[] buttonTexts = { text2, text3, text4 };
		for (int i = 0; i < buttonTexts.Length; ++i)
			SetText(tr.Find(string.Format("Bn_{0}", i + 1)), buttonTexts[i]);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	static void SetText(Transform tr, string text)
	{
		tr.gameObject.SetActive(text != null);
		if (text == null)
			return;
		UILabel label = tr.GetComponent<UILabel>();
		if (label == null)
			label = tr.Find("Label").GetComponent<UILabel>();
		label.text = text;
	}

	public ItemData.Item GetItem()
	{
		return _item;
	}

	public void Active()
	{
		_frameGo.SetActive(true);
	}

	public void Deactive()
	{
		_frameGo.SetActive(false);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		GameObject.Destroy(_tooltipGo);
		_tooltipGo = null;
		_frameGo = null;
		_item = null;
	}

	public void OnClick(GameObject uiObj)
	{
		if (_frameGo == null || !uiObj.name.StartsWith("Bn_") || uiObj.transform.parent != _frameGo.transform)
			return;
		int index;
		if (int.TryParse(uiObj.name.Substring("Bn_".Length), out index) && index >= 1 && index <= _handlers.Length && _handlers[index - 1] != null)
			_handlers[index - 1](_tooltip);
	}
}
