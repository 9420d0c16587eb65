/*
 * Fetches one text file from url plus name with a coroutine and exposes its body through GetCRC,
 * which stays empty until a download succeeds. On an error it opens the title popup, whose click
 * callback restarts the same download with the stored url and name and closes the popup.
 */
using UnityEngine;
using System.Collections;

public class CRCDownload : MonoBehaviour
{
    private bool _reconnect = false;
    public bool GetReconnect() { return _reconnect; }

    private string crcText = string.Empty;
    public string GetCRC() { return crcText; }

    private string _url = string.Empty;
    private string _name = string.Empty;

    public void StartCRCLoad(string url, string name)
    {
        // Stored so OnClick can retry with the same arguments.
        _url = url;
        _name = name;

        StartCoroutine(DownCRC(_url, _name));
    }

    IEnumerator DownCRC(string url, string name)
    {
        WWW www = new WWW(url + name);

        yield return www;

        if (www.error != null)
        {
            Pj1._titleMain._titlePopup.Active(2, Pj1._languageCode, OnClick);
            yield return null;
            yield break;
        }

        while (!www.isDone) yield return null;

        if (www.error != null)
        {
            Pj1._titleMain._titlePopup.Active(2, Pj1._languageCode, OnClick);
            yield return null;
            yield break;
        }

        crcText = string.Empty;
        crcText = www.text;
    }

    public void OnClick(GameObject uiObj)
    {
        StartCoroutine(DownCRC(_url, _name));

        Pj1._titleMain._titlePopup.Deactive();

    }
}
