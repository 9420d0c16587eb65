using UnityEngine;

/// <summary>
/// Sits on the scene's Intro object. It shows the title background, runs the download step and
/// then starts GameMgr.Init. IntroStage later adopts the background page.
/// </summary>
public class titleMain : MonoBehaviour
{
	/// <summary>
	/// The network error popup of the download step; its retry button calls the given handler.
	/// </summary>
	public class TitlePopup
	{
		private GameObject _pageGo;
		private GameMgr.UiBtnOnClickHandler _onClick;

		public void Init()
		{
			_pageGo = Util.AddUiPage(15, "UiPage/UI_Intro_TitlePopup", true, true, true, true);
			_pageGo.SetActive(false);
		}

		public void Active(int msgNo, string languageCode, GameMgr.UiBtnOnClickHandler onClick)
		{
			_onClick = onClick;
			_pageGo.transform.Find("Anchor/Sprite_Message").GetComponent<UISprite>().spriteName = string.Format("{0}_{1}", languageCode, msgNo);
			_pageGo.SetActive(true);
			Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		}

		public void Deactive()
		{
			Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
			_pageGo.SetActive(false);
		}

		public void Uninit()
		{
			Deactive();
			Object.Destroy(_pageGo);
		}

		private void OnClick(GameObject uiObj)
		{
			if (uiObj.name == "Bn_Retry")
				_onClick(uiObj);
		}
	}

	public GameObject _backGroundPage;
	public TitlePopup _titlePopup;

	private GameObject _downloadPageGo;
	private DownloadMgr _downloadMgr;
	private LoadingMgr _loadingMgr;

	/// <summary>
	/// Set up on the first frame, after GameMgr.Start has set Pj1._gameMgr. The download page
	/// shows the download, then the loading of GameMgr.Init.
	/// </summary>
	void Update()
	{
		if (_titlePopup == null)
		{
			Pj1._titleMain = this;

			_backGroundPage = Util.AddUiPage(9, "UiPage/UI_Intro_BackGround", true, true, true, true);
			_backGroundPage.SetActive(true);

			_titlePopup = new TitlePopup();
			_titlePopup.Init();

			// Loaded again on the way back to the intro, it only brings the background page.
			if (Pj1._gameMgr.IsInit())
				return;

			_downloadPageGo = Util.AddUiPage(9, "UiPage/UI_Intro_Download", true, true, true, true);
			_downloadMgr = new DownloadMgr();
			_downloadMgr.Init(_downloadPageGo);
			_downloadMgr.Start();
			return;
		}

		if (_downloadMgr != null)
		{
			_downloadMgr.Update();

			if (_downloadMgr.IsEnd())
			{
				_downloadMgr = null;
				_downloadPageGo.SetActive(true);
				_loadingMgr = new LoadingMgr();
				_loadingMgr.Init(_downloadPageGo);
				_loadingMgr.Start();
			}
		}
		else if (_loadingMgr != null)
		{
			_loadingMgr.Update();

			if (_loadingMgr.IsEnd())
			{
				_loadingMgr = null;
				Destroy(_downloadPageGo);
			}
		}
	}

	/// <summary>
	/// IntroStage destroys the Intro object once it has the background page, which may be before
	/// the loading ends.
	/// </summary>
	void OnDestroy()
	{
		_titlePopup.Uninit();
		Destroy(_downloadPageGo);
	}
}
