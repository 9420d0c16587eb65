/*
 * Drives the patch download sequence for a loading page, one step per Update call: fetch a list of
 * bundle names and versions, load or download each bundle in turn, then download any listed movie
 * files missing from local storage. Init must run first to find the slider, count label and
 * network text under the page; Start then picks the CDN address, adds a CRCDownload component and
 * enters the crc step. Each step adds a downloader component to the page, polls it every frame for
 * progress and reconnect state, and destroys it when done. IsEnd reports true once the step is
 * back to none.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class DownloadMgr
{
    enum DOWNLOAD_STEP
    {
        none,
        crc,
        downloadbundle,
        downloadmovie,
    }

    private string URL = string.Empty;
    private string _crcText = string.Empty;

    private GameObject _pageUi;
    private CRCDownload _crcDown;
    private DownloadAssetBundle _bundleDownLoad;
    private DownloadMovie _movieDownLoad;

    private DOWNLOAD_STEP _downloadStep = DOWNLOAD_STEP.none;

    /// <summary>
    /// Every bundle named in the list, keyed by name with its version; Update walks it by position.
    /// </summary>
    private Dictionary<string, uint> _downloadBundleDataList = new Dictionary<string, uint>();
    /// <summary>
    /// Subset of the listed bundles already cached at the listed version; used only to choose the
    /// label text.
    /// </summary>
    private Dictionary<string, uint> _loadBundleDataList = new Dictionary<string, uint>();

    private List<string> _downloadMovieList = new List<string>();

    /// <summary>
    /// Position within _downloadBundleDataList of the bundle to start next; advanced when a bundle
    /// finishes.
    /// </summary>
    private int _bundleSearchIndex = 0;
    private int _movieSearchIndex = 0;

    private UISlider _loadingSlider;

    private GameObject _reConnectTextGo;

    private UILabel _currentCount;

    public bool IsEnd()
    {
        // Also true before Start runs and when Start skips downloading for a full APK config.
        return _downloadStep == DOWNLOAD_STEP.none;
    }

    public void Init(GameObject page)
    {
        _pageUi = page;
        _loadingSlider = _pageUi.GetComponent<UISlider>();
        UiUtil.SetUiLayer(_loadingSlider.gameObject.transform, _pageUi.layer + 1);

        _loadingSlider.gameObject.SetActive(false);

        _reConnectTextGo = _pageUi.transform.FindChild("Network").gameObject;
        _reConnectTextGo.SetActive(false);

        _currentCount = _loadingSlider.transform.FindChild("Label_Count").GetComponent<UILabel>();
        _downloadStep = DOWNLOAD_STEP.none;
    }

    public void Start()
    {
        // For a full APK config nothing is downloaded and IsEnd is true at once.
        if (PatchConfig._config == PatchConfig.Config.FullApk)
        {
            _downloadStep = DOWNLOAD_STEP.none;
            return;
        }

        if (BuildConfig._config == BuildConfig.Config.DEV)
        {
            ServerIP._cdnAddress = ServerIP._devCndAddress;
        }

        // Every later URL is built from this base, e.g. the list is fetched from this base +
        // "crcCode.txt".
        URL = ServerIP._cdnAddress + "/Android/";

        _pageUi.SetActive(true);

        _crcDown = _pageUi.AddComponent<CRCDownload>();
        _crcDown.StartCRCLoad(URL, "crcCode.txt");
        _downloadStep = DOWNLOAD_STEP.crc;
    }

    public void Update()
    {
        switch (_downloadStep)
        {
            case DOWNLOAD_STEP.crc:
                // An empty text means the list has not arrived yet, whether still loading or
                // waiting on the retry popup; the step stays here and only the network text is
                // updated.
                if (_crcDown.GetCRC() == string.Empty)
                {
                    if (_crcDown.GetReconnect())
                    {
                        _reConnectTextGo.SetActive(true);
                    }
                    else
                    {
                        _reConnectTextGo.SetActive(false);
                    }

                    break;
                }

                _reConnectTextGo.SetActive(false);
                _crcText = _crcDown.GetCRC();

                _downloadStep = DOWNLOAD_STEP.downloadbundle;
                UnityEngine.Object.Destroy(_crcDown);
                _crcDown = null;

                // Each line is expected as name:version, e.g. "bundleA:3" gives key bundleA and
                // version 3, checked against URL + "bundleA.unity3d"; lines without exactly one
                // colon, including empty ones, are skipped.
                string[] downloadlist = _crcText.Split('\n');

                bool isFirst = false;
                string firstBundleName = string.Empty;

                // The list is walked from the end, so firstBundleName holds the last valid line, used
                // only to pick the first progress label.
                for (int i = downloadlist.Length - 1; i >= 0; --i)
                {
                    string[] tempData = downloadlist[i].Split(':');

                    if (tempData.Length != 2)
                        continue;

                    // Convert.ToUInt32 throws on a non-numeric version, and a name listed twice
                    // makes Dictionary.Add throw.
                    uint version = System.Convert.ToUInt32(tempData[1]);
                    if (Caching.IsVersionCached(URL + tempData[0] + ".unity3d", (int)version) == true)
                    {
                        _loadBundleDataList.Add(tempData[0], version);
                    }

                    if (!isFirst)
                    {
                        isFirst = true;
                        firstBundleName = tempData[0];
                    }

                    _downloadBundleDataList.Add(tempData[0], version);
                }

                _bundleSearchIndex = 0;

                _loadingSlider.gameObject.SetActive(true);
                // The first label says loading or downloading depending on whether that bundle is
                // cached, and always shows 1 as the current number.
                if (_loadBundleDataList.ContainsKey(firstBundleName))
                {
                    _currentCount.text = "Loading Resources : " + 1 + " / " + _downloadBundleDataList.Count;
                }
                else
                {
                    _currentCount.text = "Downloading     : " + 1 + " / " + _downloadBundleDataList.Count;
                }

                break;

            case DOWNLOAD_STEP.downloadbundle:
                // With no active downloader, start the bundle at _bundleSearchIndex; once the
                // index passes the end no entry matches, and the code moves on to movies.
                if (_bundleDownLoad == null)
                {
                    // The dictionary has no index access, so its enumerator is walked from the
                    // start each time to reach the entry at _bundleSearchIndex.
                    var dic = _downloadBundleDataList.GetEnumerator();

                    int index = 0;

                    while (dic.MoveNext())
                    {
                        if (index == _bundleSearchIndex)
                        {
                            _bundleDownLoad = _pageUi.AddComponent<DownloadAssetBundle>();

                            bool needsDownload = true;
                            if (_loadBundleDataList.ContainsKey(dic.Current.Key))
                                needsDownload = false;

                            // Both branches make the same call, as DownloadAssetBundle reads from
                            // the cache when it can; only the label differs.
                            if (!needsDownload)
                            {
                                _bundleDownLoad.StartLoadBundle(URL, dic.Current.Key, dic.Current.Value);
                                _currentCount.text = "Loading Resources : " + (_bundleSearchIndex + 1).ToString() + " / " + _downloadBundleDataList.Count;
                            }
                            else
                            {
                                _bundleDownLoad.StartLoadBundle(URL, dic.Current.Key, dic.Current.Value);
                                _currentCount.text = "Downloading     : " + (_bundleSearchIndex + 1).ToString() + " / " + _downloadBundleDataList.Count;
                            }
                            break;
                        }
                        ++index;
                    }

                    if (_bundleDownLoad == null)
                    {
                        // The movie list is read through ResourcesBundle, so this runs only after
                        // every bundle step has finished.
                        TextAsset txtAsset = ResourcesBundle.Load("MovieList", typeof(TextAsset)) as TextAsset;
                        string[] movieList = txtAsset.text.Split('\n');
                        ResourcesBundle.UnloadAsset(txtAsset);

                        for(int i = 0; i < movieList.Length; ++i)
                        {
                            // Splitting on '\r' and taking the first part strips a trailing
                            // carriage return from lines ending in \r\n.
                            string[] movieStr = movieList[i].Split('\r');
                            string moviePath = Util.PathForDocumentFiles(movieStr[0]);

                            // Names whose document path comes back empty, and files already on
                            // disk, are not queued.
                            if (moviePath == string.Empty)
                                continue;

                            if (File.Exists(moviePath) == true)
                                continue;

                            _downloadMovieList.Add(movieStr[0]);
                        }

                        // With nothing to download the page is done here, and IsEnd turns true.
                        if (_downloadMovieList.Count == 0)
                        {
                            _downloadStep = DOWNLOAD_STEP.none;
                            _loadingSlider.gameObject.SetActive(false);
                        }
                        else
                        {
                            _downloadStep = DOWNLOAD_STEP.downloadmovie;
                        }
                    }
                }
                else
                {
                    if (!_bundleDownLoad.IsEnd())
                    {
                        _loadingSlider.value = _bundleDownLoad.GetProgress();

                        if (_bundleDownLoad.GetReconnect())
                        {
                            _reConnectTextGo.SetActive(true);
                        }
                        else
                        {
                            _reConnectTextGo.SetActive(false);
                        }
                    }
                    else
                    {
                        // The component is destroyed and the index advanced, so the next Update
                        // starts the following bundle.
                        UnityEngine.Object.Destroy(_bundleDownLoad);
                        _bundleDownLoad = null;
                        ++_bundleSearchIndex;
                    }
                }
                break;

            case DOWNLOAD_STEP.downloadmovie:

                if (_movieDownLoad == null)
                {
                    // Loops only to find _movieSearchIndex; once it reaches the list count no
                    // downloader is made and the sequence ends.
                    for (int i = 0; i < _downloadMovieList.Count; ++i)
                    {
                        if (i == _movieSearchIndex)
                        {
                            _movieDownLoad = _pageUi.AddComponent<DownloadMovie>();
                            _movieDownLoad.StartLoadMovie(ServerIP._movicAddress, _downloadMovieList[i]);

                            _currentCount.text = string.Format("Downloading Movie    : {0} / {1}", (_movieSearchIndex + 1).ToString(), _downloadMovieList.Count);
                            break;
                        }
                    }

                    if(_movieDownLoad == null)
                    {
                        _downloadStep = DOWNLOAD_STEP.none;
                        _loadingSlider.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!_movieDownLoad.IsEnd())
                    {
                        _loadingSlider.value = _movieDownLoad.GetProgress();

                        if (_movieDownLoad.GetReconnect())
                        {
                            _reConnectTextGo.SetActive(true);
                        }
                        else
                        {
                            _reConnectTextGo.SetActive(false);
                        }
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(_movieDownLoad);
                        _movieDownLoad = null;
                        ++_movieSearchIndex;
                    }
                }
                break;
        }
    }
}
