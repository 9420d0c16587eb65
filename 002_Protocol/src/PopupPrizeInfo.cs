/*
 * Shows a tooltip that lists prizes, each with an icon, a name and an amount, centred horizontally
 * and limited to the slots its prefab has. Init clones the prefab, raises its layer above the open
 * common popups, registers it with CommonUi and gathers the slot objects. SetPrizeDataList must be
 * called before Active, which draws; Deactive discards the list, so it has to be set again before
 * each showing.
 */
using System;
using UnityEngine;
using UnityEngine.Internal;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class PopupPrizeInfo : CommonTooltip
{
	private class PrizeSlot
	{
		public GameObject _go = null;

		/// <summary>
		/// Slots start hidden, and Draw shows only those that receive a prize.
		/// </summary>
		public PrizeSlot(GameObject go)
		{
			_go = go;
			_go.SetActive(false);
		}
		
		public void Uninit()
		{
			_go = null;
		}
		
		public void Draw(CommonPrize prize)
		{
			_go.SetActive(true);

			UISprite slot = _go.transform.Find("Sprite_Bg").GetComponent<UISprite>();
			UILabel name = _go.transform.Find("Label_name").GetComponent<UILabel>();
			UILabel countLabel = _go.transform.Find("Label_num").GetComponent<UILabel>();

			// N0 formats with group separators and no decimals; for example, 12345 becomes
			// "12,345" under an English culture.
			countLabel.text = string.Format("{0:N0}", prize.Param1);
			
			switch (prize.Type)
			{
				case CommonPrize.CommonType.Silver:
					slot.spriteName = "icon_silvercoin";
					name.text = TextMacro.TextUI.Text_은화;
					break;
				case CommonPrize.CommonType.Gold:
					slot.spriteName = "icon_goldcoin";
					name.text = TextMacro.TextUI.Text_금화;
					break;
				case CommonPrize.CommonType.Stone:
					slot.spriteName = "polish_stone";
					name.text = TextMacro.TextUI.Text_연마석;
					break;
				default:
					Util.Assert(false, "Not draw in PopupPrizeInfo");
					break;
			}

		}
	}
	
	private List<CommonPrize> _prizeList = null;
	private List<PopupPrizeInfo.PrizeSlot> _slotList = null;

	public void Init(GameObject parent, Vector3 pos)
	{
		GameObject tooltdip = Util.AddUiObj(parent, CommonUi._popupPrizeInfoGo, true);
		tooltdip.transform.localPosition = pos;

		SetTooltipGo(tooltdip);

		// The layer is offset by the number of open common popups plus CommonUi._layerOffset.
		NGUITools.SetLayer(tooltdip, tooltdip.layer + CommonUi.GetCommonPopupCount() + CommonUi._layerOffset);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		CommonUi._commonTooltipList.Add(tooltdip, this);
		
		_slotList = new List<PopupPrizeInfo.PrizeSlot>();
		// Collects BoxInfo/slot_001, slot_002 and so on, stopping at the first missing number, so
		// the slots must be numbered without gaps.
		for (int i = 0; i < tooltdip.transform.Find("BoxInfo").childCount; ++i)
		{
			string slotNameFormat = string.Format("BoxInfo/slot_{0:000}", (i + 1));
			if (tooltdip.transform.Find(slotNameFormat) == null)
				break;
			GameObject slot = tooltdip.transform.Find(slotNameFormat).gameObject;
			PopupPrizeInfo.PrizeSlot prizeSlot = new PopupPrizeInfo.PrizeSlot(slot);

			_slotList.Add(prizeSlot);
		}

	}

	public override void Uninit()
	{
		base.Uninit();
		
		_prizeList = null;
		
		for (int i = 0; i < _slotList.Count; ++i)
			_slotList[i].Uninit();
		_slotList.Clear();
	}

	public override void Active()
	{
		base.Active();

		Draw();
	}

	public override void Deactive()
	{
		base.Deactive();
		
		_prizeList = null;
	}

	public override void OnClick(GameObject uiObj)
	{
		base.OnClick(uiObj);
	}

	public void SetPrizeDataList(List<CommonPrize> prizeList)
	{
		_prizeList = prizeList;
	}

	/// <summary>
	/// Prizes beyond the slot count are not drawn, and slots beyond the prize count are hidden; 132
	/// is the spacing passed to the centring.
	/// </summary>
	public void Draw()
	{
		for (int i = 0; i < _prizeList.Count; ++i)
		{
			if ( i < _slotList.Count )
				_slotList[i].Draw(_prizeList[i]);
		}
		for (int i = _prizeList.Count; i < _slotList.Count; ++i)
			_slotList[i]._go.SetActive(false);

		SortCenterHorizontal(132);
	}

	/// <summary>
	/// Centres the drawn slots around x = 0 and changes only x. An odd count of 3 with width 132
	/// gives halfIdx 1 and x of -132, 0, 132. An even count of 4 gives halfIdx 2 and a half-step
	/// offset: -198, -66, 66, 198.
	/// </summary>
	private void SortCenterHorizontal(float width, float gap = 0.0f)
	{	
		int halfIdx = _prizeList.Count / 2;
		
		for (int i=0; i<_prizeList.Count; ++i)
		{
			if (i < _slotList.Count)
			{
				Vector3 pos = _slotList[i]._go.transform.localPosition;
				
				if ( _prizeList.Count % 2 == 0 )
				{
					int signOfSortDir = 0;
					float overlapLength = (width + gap) / 2.0f;
					if (i < halfIdx)
					{
						signOfSortDir = 1;
						overlapLength *= -1.0f;
					}
					
					float i2x = (i - halfIdx + signOfSortDir) * (width + gap);
					pos.x = i2x + overlapLength;
				}
				else
				{
					pos.x = (i - halfIdx) * (width + gap);
				}
				
				_slotList[i]._go.transform.localPosition = pos;
			}
		}
	}
}
