using UnityEngine;

/// <summary>
/// The popup selling tactical cards of one kind: the count is chosen with Bn_Minus / Bn_Plus
/// (1 to the cards owned), the price is the card's db_tactical_card "price" per card.
/// </summary>
public class PopupCardSellPage
{
	GameObject _go;
	uint _cardCode;
	int _count;

	public void Init(GameObject go)
	{
		_go = go;
		_go.SetActive(false);
	}

	public void Uninit()
	{
		_go = null;
	}

	public void Active(uint cardCode)
	{
		_cardCode = cardCode;
		_count = 1;
		_go.transform.Find("Sprite_Card").GetComponent<UISprite>().spriteName = CardUtil.GetCardSpriteName(cardCode);
		_go.transform.Find("Label_Name").GetComponent<UILabel>().text = CardUtil.GetCardName(cardCode);
		Draw();
		_go.SetActive(true);
	}

	public void Deactive()
	{
		_go.SetActive(false);
	}

	// Nothing moves in the popup between frames.
	public void Update()
	{
	}

	void Draw()
	{
		_go.transform.Find("Label_Count").GetComponent<UILabel>().text = _count.ToString();
		_go.transform.Find("Label_Price").GetComponent<UILabel>().text = Util.GetComma(_count * TableData.GetInt("db_tactical_card", _cardCode.ToString(), "price"));
	}

	// The sale's reply is this popup's; its page has closed it by then.
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		return gameEvent == Pj1.GameEvent.CardSellOutput;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!_go.activeSelf)
			return;
		int owned = System.Convert.ToInt32(GameData._itemData._cardCntTable[_cardCode]);
		switch (uiObj.name)
		{
			case "Bn_Minus":
				_count = Mathf.Max(_count - 1, 1);
				Draw();
				break;
			case "Bn_Plus":
				_count = Mathf.Min(_count + 1, owned);
				Draw();
				break;
			case "Bn_Sell":
				Pj1.RequestWww("card_sell", Protocol.CardSell.MakeInput(_cardCode, _count), true);
				break;
			case "Bn_Cancel":
				Deactive();
				break;
		}
	}
}
