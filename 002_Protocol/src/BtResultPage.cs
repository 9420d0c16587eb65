using System.Xml;
using UnityEngine;

/// <summary>
/// The dungeon's result popup after a node battle; the gold won counts up and the popup ends when
/// the player presses OK.
/// </summary>
public class BtResultPage
{
	const float kCountUpDur = 1f;

	string _pagePath;
	GameObject _pageGo;
	UILabel _goldLabel;
	int _gold;
	float _activeTime;
	bool _isEnd;

	public BtResultPage(string pagePath)
	{
		_pagePath = pagePath;
	}

	public void Activate(XmlNode resultNode)
	{
		_pageGo = Util.AddUiPage(_pagePath, true, true, true, true);
		_goldLabel = _pageGo.transform.Find("Anchor/Label_Gold").GetComponent<UILabel>();
		_gold = resultNode["gold"] != null ? Util.ToInt32(resultNode["gold"].InnerText) : 0;
		_goldLabel.text = "0";
		// A picture prize of the battle (its hero code in param1) is drawn on the win page.
		CommonPrize prize = resultNode["prize"] != null ? new CommonPrize(resultNode["prize"]) : null;
		if (prize != null && prize.IsPicture)
		{
			prize.Param1 = prize.GetParam(CommonPrize.ParamType.param1);
			PicturePrizeIcon prizeIcon = new PicturePrizeIcon();
			prizeIcon.Init(_pageGo.transform.Find("Anchor/Prize").gameObject);
			prizeIcon.Draw(prize);
		}
		_activeTime = Time.time;
		_isEnd = false;
		_pageGo.SetActive(true);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void Deactivate()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		GameObject.Destroy(_pageGo);
		_pageGo = null;
	}

	public void Update()
	{
		float ratio = Mathf.Min((Time.time - _activeTime) / kCountUpDur, 1f);
		_goldLabel.text = Util.GetComma((int)(_gold * ratio));
	}

	public bool IsEnd()
	{
		return _isEnd;
	}

	void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_Ok")
		{
			_isEnd = true;
		}
	}
}
