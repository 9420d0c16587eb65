/*
 * Downloads one movie file from movieURL + "/" + fileName and writes its bytes to the local
 * document path for that name, exposing progress, reconnect state and completion for DownloadMgr
 * to poll. Request errors open the title popup, whose click handler reruns the coroutine with the
 * stored URL and name.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class DownloadMovie : MonoBehaviour
{
	private float _progress = 0f;
	public float GetProgress() { return _progress; }

	private bool _isEnd = false;
	private bool _reConnect = false;

	public bool GetReconnect() { return _reConnect; }
	public bool IsEnd() { return _isEnd; }

    private string _movieURL = string.Empty;
	private string _fileName = string.Empty;

    public void StartLoadMovie(string movieURL, string fileName)
    {
        try
        {
		    string saveFilePath = Util.PathForDocumentFiles(fileName);


            // No download starts when the path is empty or the file already exists; an exception
            // here marks the component as ended instead.
            if (saveFilePath == string.Empty)
                return;

		    if(File.Exists(saveFilePath) == true)
			    return;

            _movieURL = movieURL;
		    _fileName = fileName;

		    StartCoroutine(MovieDownloadCoroutine(movieURL, fileName));
        }
        catch
        {
            _isEnd = true;
        }
	}

	IEnumerator MovieDownloadCoroutine(string movieURL, string fileName)
	{
		_reConnect = false;

		WWW www = new WWW(movieURL + "/" + fileName);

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


        // A failed write is swallowed, so _isEnd is still set and the manager moves on to the next
        // movie.
        try
        {
            string filePath = Util.PathForDocumentFiles(fileName);


            if (filePath != string.Empty)
            {
                File.WriteAllBytes(filePath, www.bytes);
            }
        }
        catch
        {
        }

        www.Dispose();

		_isEnd = true;
	}

	public void OnClick(GameObject uiObj)
	{
		_reConnect = true;

		StartCoroutine(MovieDownloadCoroutine(_movieURL, _fileName));

		Pj1._titleMain._titlePopup.Deactive();
	}
}
