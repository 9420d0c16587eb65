/*
 * Loads one asset bundle, from Unity's cache when that version is cached or else from the network,
 * and registers it in ResourcesBundle._bundle under its asset name. StartLoadBundle stores the
 * arguments and runs the DownloadAndCache coroutine, and a caller polls GetProgress, GetReconnect
 * and IsEnd. Errors open the title popup, and its click handler reruns the coroutine with the
 * stored arguments. The static helpers check for or load a cached version without a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DownloadAssetBundle : MonoBehaviour
{
    private float _progress = 0f;
    public float GetProgress() { return _progress; }

    private bool _isEnd = false;
	private bool _reConnect = false;

    public bool GetReconnect() { return _reConnect; }
    public bool IsEnd() { return _isEnd; }

    private string _bundleURL = string.Empty;
    private string _assetName = string.Empty;
    private uint _version = 0;

    public static bool IsVersionCached(string bundleURL, string assetName, uint version)
    {
        // The cache key is the full URL, e.g. base + "bundleA" + ".unity3d", with the version cast
        // to int.
        return Caching.IsVersionCached(bundleURL + assetName + ".unity3d", (int)version);
    }

    public static bool PreVersionCached(string bundleURL, string assetName, uint version)
    {
        // Nothing is awaited here, so this succeeds only when the request is already done on
        // creation with no error and a bundle; otherwise the request is disposed and false is
        // returned.
        WWW www = WWW.LoadFromCacheOrDownload(bundleURL + assetName + ".unity3d", (int)version);

        if (!www.isDone || www.error != null || www.assetBundle == null)
        {
            www.Dispose();
            return false;
        }

        ResourcesBundle._bundle.Add(assetName, www.assetBundle);
        Caching.MarkAsUsed(bundleURL + assetName + ".unity3d", (int)version);

        www.Dispose();

        return true;
    }

    public void StartLoadBundle(string bundleURL, string assetName, uint version)
    {
        _bundleURL = bundleURL;
        _assetName = assetName;
		_version = version;

        StartCoroutine(DownloadAndCache(_bundleURL, _assetName, _version));
    }

    IEnumerator DownloadAndCache(string BundleURL, string AssetName, uint version)
    {
        _reConnect = false;

        while (!Caching.ready)
            yield return null;

        WWW www = WWW.LoadFromCacheOrDownload(BundleURL + AssetName + ".unity3d", (int)version);

        if (www.error != null)
        {
            Pj1._titleMain._titlePopup.Active(2, Pj1._languageCode, OnClick);
            yield return null;
            yield break;
        }

        while (!www.isDone)
        {
            _progress = www.progress;
            yield return null;
        }

        if (www.error != null)
        {
            Pj1._titleMain._titlePopup.Active(2, Pj1._languageCode, OnClick);
            yield return null;
            yield break;
        }

        _reConnect = false;
        ResourcesBundle._bundle.Add(AssetName, www.assetBundle);
        Caching.MarkAsUsed(BundleURL + AssetName + ".unity3d", (int)_version);

        www.Dispose();

        _isEnd = true;
    }

    public void OnClick(GameObject uiObj)
    {
        _reConnect = true;

        StartCoroutine(DownloadAndCache(_bundleURL, _assetName, _version));

        Pj1._titleMain._titlePopup.Deactive();
    }
}
