using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The action order bar: seven slots, Slot_0 acting next, each showing the hero's thumbnail, a
/// target mark while the player picks, and a slow mark for a while after a hero was slowed.
/// </summary>
public class TurnOrderUiMgr
{
	const int kSlotCount = 7;
	const float kSlowMarkDur = 1.5f;

	Transform[] _slotTrArr;
	uint[] _slotIidArr;
	float _slowMarkEndTime = -1f;

	public void Init(Transform actionOrderTr)
	{
		_slotTrArr = new Transform[kSlotCount];
		_slotIidArr = new uint[kSlotCount];
		for (int i = 0; i < kSlotCount; ++i)
		{
			_slotTrArr[i] = actionOrderTr.Find(string.Format("Slot_{0}", i));
			_slotTrArr[i].Find("Sprite_Target").gameObject.SetActive(false);
			_slotTrArr[i].Find("Sprite_Slow").gameObject.SetActive(false);
		}
	}

	public void Uninit()
	{
		_slotTrArr = null;
		_slotIidArr = null;
	}

	public void Update()
	{
		if (_slowMarkEndTime >= 0f && Time.time >= _slowMarkEndTime)
		{
			_slowMarkEndTime = -1f;
			foreach (Transform slotTr in _slotTrArr)
			{
				slotTr.Find("Sprite_Slow").gameObject.SetActive(false);
			}
		}
	}

	public void ApplyNewTurnOrder(List<uint> iidList)
	{
		for (int i = 0; i < kSlotCount; ++i)
		{
			bool isUsed = i < iidList.Count && Pj1._battlePlayer.GetHero(iidList[i].ToString()) != null;
			_slotTrArr[i].gameObject.SetActive(isUsed);
			_slotIidArr[i] = isUsed ? iidList[i] : 0;
			if (isUsed)
			{
				BtHero hero = Pj1._battlePlayer.GetHero(iidList[i].ToString());
				Util.SetHeroThumb(_slotTrArr[i].Find("Sprite_Thumb").GetComponent<UITexture>(), hero._heroCode, false);
				_slotTrArr[i].Find("Sprite_Side").GetComponent<UISprite>().spriteName = hero.GetSide() == BtHero.Side.Left ? "battle_side_left" : "battle_side_right";
			}
		}
	}

	/// <summary>
	/// The slowed hero's slots are marked, then the order is redrawn as the core gives it.
	/// </summary>
	public void ApplySlow(uint slowedHeroIid, List<uint> iidList)
	{
		ApplyNewTurnOrder(iidList);
		for (int i = 0; i < kSlotCount; ++i)
		{
			if (_slotIidArr[i] == slowedHeroIid)
			{
				_slotTrArr[i].Find("Sprite_Slow").gameObject.SetActive(true);
			}
		}
		_slowMarkEndTime = Time.time + kSlowMarkDur;
	}

	public void SetActionTarget(uint heroIid)
	{
		for (int i = 0; i < kSlotCount; ++i)
		{
			_slotTrArr[i].Find("Sprite_Target").gameObject.SetActive(_slotIidArr[i] == heroIid);
		}
	}

	public void ClearActionTarget()
	{
		foreach (Transform slotTr in _slotTrArr)
		{
			slotTr.Find("Sprite_Target").gameObject.SetActive(false);
		}
	}
}
