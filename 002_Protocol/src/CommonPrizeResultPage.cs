using UnityEngine;

/// <summary>
/// The prize result popup shared by the battle result screens: a win or lose title, a row of prize
/// slots and, for PvP, the opponent panel (_pvpGo) that the PvP result fills itself.
/// </summary>
public class CommonPrizeResultPage
{
	private const int kMaxPrizeSlot = 4;

	public GameObject _popupGo;
	public GameObject _pvpGo;

	private int _prizeCount = 0;

	public void Init()
	{
		_popupGo = Util.AddUiPage(0, "UiPage/Popup/UI_CommonPrizeResult", true, true, true, true);
		_pvpGo = _popupGo.transform.Find("PvP").gameObject;
		Deactivate();
	}

	public void Uninit()
	{
		Object.Destroy(_popupGo);
		_popupGo = null;
		_pvpGo = null;
	}

	public void Activate()
	{
		_popupGo.SetActive(true);
	}

	/// <summary>
	/// Hides the popup and empties the prize slots for the next result.
	/// </summary>
	public void Deactivate()
	{
		for (int i = 0; i < kMaxPrizeSlot; ++i)
		{
			_popupGo.transform.Find(string.Format("Prize/Slot_{0}", i)).gameObject.SetActive(false);
		}
		_prizeCount = 0;

		_pvpGo.SetActive(false);
		_popupGo.SetActive(false);
	}

	/// <summary>
	/// "Win" or "Lose" shows that title.
	/// </summary>
	public void ActiveResultTitle(string result)
	{
		_popupGo.transform.Find("Result_Win").gameObject.SetActive(result == "Win");
		_popupGo.transform.Find("Result_Lose").gameObject.SetActive(result == "Lose");
	}

	/// <summary>
	/// Shows the prize in the next free slot; prizes beyond the slots are not shown.
	/// </summary>
	public void AddPrizeData(CommonPrize prize)
	{
		if (_prizeCount >= kMaxPrizeSlot) return;

		Transform slot = _popupGo.transform.Find(string.Format("Prize/Slot_{0}", _prizeCount++));
		string spriteName;
		switch (prize.Type)
		{
			case CommonPrize.CommonType.Gold: spriteName = "icon_goldcoin"; break;
			case CommonPrize.CommonType.Silver: spriteName = "icon_silvercoin"; break;
			case CommonPrize.CommonType.Fpoint: spriteName = "icon_fspoint"; break;
			default: spriteName = prize.Type.ToString(); break;
		}
		slot.Find("Sprite_Icon").GetComponent<UISprite>().spriteName = spriteName;
		slot.Find("Label_num").GetComponent<UILabel>().text = string.Format("{0:N0}", prize.Param1);
		slot.gameObject.SetActive(true);
	}

	public void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_CommonPrizeResultOk")
		{
			Deactivate();
		}
	}
}
