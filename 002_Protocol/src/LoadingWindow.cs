using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen loading window. While it is shown, GameMgr.Update runs only it: it plays
/// _loadingWindowFunc through GameMgr.StartLoading and closes when that ends.
/// </summary>
public class LoadingWindow
{
	public delegate IEnumerator LoadingWindowFunc();

	public LoadingWindowFunc _loadingWindowFunc = null;

	private GameObject _pageGo = null;
	private bool _isLoading = false;

	public void Init()
	{
		_pageGo = Util.AddUiPage((int)Pj1.Layer.Catharsis, "UiPage/UI_LoadingWindow", true, true, true, true);
		_pageGo.SetActive(false);
	}

	public void Uninit()
	{
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public bool IsActive()
	{
		return _pageGo != null && _pageGo.activeSelf;
	}

	public void Update()
	{
		if (!_isLoading)
		{
			_isLoading = true;
			Pj1._gameMgr.StartCoroutine(Load());
		}
	}

	private IEnumerator Load()
	{
		yield return Pj1._gameMgr.StartCoroutine(Pj1._gameMgr.StartLoading());

		_loadingWindowFunc = null;
		_isLoading = false;
		_pageGo.SetActive(false);
	}
}
