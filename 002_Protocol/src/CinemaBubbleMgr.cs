/*
 * Shows a cinema's speech lines one at a time in a bubble page, each for two seconds, as a
 * coroutine; IsSpeaking stays true while it runs so a caller can wait on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The speech bubble of the story cinemas: shows the lines one after another.
/// </summary>
public class CinemaBubbleMgr
{
	const float kLineSec = 2f;

	GameObject _pageGo;
	bool _isSpeaking;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_CinemaBubble", true, true, true, true);
		_pageGo.SetActive(false);
	}

	public bool IsSpeaking()
	{
		return _isSpeaking;
	}

	public IEnumerator Speech(List<string> lineList)
	{
		// This is set before the first yield, so a poller sees it busy at once; an empty list
		// shows and hides the page in the same step.
		_isSpeaking = true;
		_pageGo.SetActive(true);
		UILabel label = _pageGo.transform.Find("Anchor/Bubble/Label_Text").GetComponent<UILabel>();
		foreach (string line in lineList)
		{
			label.text = line;
			yield return new WaitForSeconds(kLineSec);
		}
		_pageGo.SetActive(false);
		_isSpeaking = false;
	}
}
