/*
 * Builds the book page and its tab parts once, then shows one tab at a time by the clicked button
 * name; each activation opens on the hero book tab. Update, game events and clicks reach the parts
 * only while the page is active. Game events go to the hero book when it is shown, else to the
 * collection tab. Clicks that are not tab buttons or the tab bar's close button go to both the
 * hero book and the collection.
 */
using UnityEngine;

/// <summary>
/// The book of the camp, with three tabs: the hero book, the hero collections (with their
/// prizes) and the player's pictures.
/// </summary>
public class BookPage : BasePage
{
	GameObject _pageGo;
	HeroBook _heroBook;
	CollectedHero _collectedHero;
	CollectedItem _collectedItem;
	CollectedPicture _collectedPicture;

	public override string GetPageName()
	{
		return "BookPage";
	}

	public GameObject GetUIObject()
	{
		return _pageGo;
	}

	public override void Init()
	{
		base.Init();
		_pageGo = Util.AddUiPage("UiPage/UI_BookPage");

		_heroBook = new HeroBook();
		_heroBook.Init(this, _pageGo.transform.Find("Anchor/Page_Book").gameObject);
		_heroBook.SetActive(false);
		_collectedHero = new CollectedHero();
		_collectedHero.Init(this, _pageGo.transform.Find("Anchor/Page_Collection").gameObject);
		_collectedItem = new CollectedItem();
		_collectedItem.Init(this);
		_collectedPicture = new CollectedPicture();
		_collectedPicture.Init(this);
		_collectedPicture.Deactive();

		_pageGo.SetActive(false);
	}

	public override void Uninit()
	{
		// Skips releasing parts that were never built, and a second Uninit.
		if (!_isInit)
			return;
		base.Uninit();
		_heroBook.Uninit();
		_collectedHero.Uninit();
		_collectedItem.Uninit();
		_collectedPicture.Uninit();
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		// base.Activate runs Init on first use, so _pageGo exists before it is shown.
		base.Activate();
		_pageGo.SetActive(true);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_도감);
		ShowTab("Bn_Book");
	}

	public override void Deactivate()
	{
		base.Deactivate();
		CommonUi.TooltipClear();
		_heroBook.SetActive(false);
		_collectedHero.SetActive(false);
		_collectedPicture.Deactive();
		CommonUi._topUiOfCampPage.Deactive();
		_pageGo.SetActive(false);
	}

	/// <summary>
	/// A name other than the three tab buttons hides every tab.
	/// </summary>
	void ShowTab(string tabName)
	{
		CommonUi.TooltipClear();
		_heroBook.SetActive(tabName == "Bn_Book");
		_collectedHero.SetActive(tabName == "Bn_Collection");
		if (tabName == "Bn_Picture")
			_collectedPicture.Active();
		else
			_collectedPicture.Deactive();
	}

	public override void Update()
	{
		if (!IsActive())
			return;
		_heroBook.Update();
		_collectedHero.Update();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (!IsActive())
			return false;
		if (_heroBook.IsActive())
			return _heroBook.OnGameEvent(gameEvent, eventData);
		if (_collectedHero.IsActive())
			return _collectedHero.OnGameEvent(gameEvent, eventData);
		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		switch (uiObj.name)
		{
			case "Bn_Book":
			case "Bn_Collection":
			case "Bn_Picture":
				ShowTab(uiObj.name);
				return;
			case "Bn_Close":
				// Tooltips have their own Bn_Close.
				if (uiObj.transform.parent.name == "Tab_Bn")
				{
					Close();
					return;
				}
				break;
		}
		// Both parts get the click; each ignores objects that are not its own.
		_heroBook.OnClick(uiObj);
		_collectedHero.OnClick(uiObj);
	}

	public override void Close()
	{
		// The switch to CampMainPage takes effect on the stage's next Update, which deactivates
		// this page.
		SetNextPage("CampMainPage");
	}
}
