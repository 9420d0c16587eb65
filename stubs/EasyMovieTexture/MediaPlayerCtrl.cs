// Stands in for the EasyMovieTexture movie player: a loaded movie is timed state that plays in game
// time for a fixed length (setting PJ1_MOVIE_SECONDS, default 3 seconds). Positions are in ms.
using System;
using System.Globalization;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;
	float _pos, _len;

	public void Load(string strFileName)
	{
		_len = float.TryParse(Environment.GetEnvironmentVariable("PJ1_MOVIE_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s > 0 ? s : 3f;
		_pos = 0;
		_state = string.IsNullOrEmpty(strFileName) ? MEDIAPLAYER_STATE.ERROR : MEDIAPLAYER_STATE.READY;
	}

	public void Play()
	{
		if (_state == MEDIAPLAYER_STATE.END || _state == MEDIAPLAYER_STATE.STOPPED)
			_pos = 0;
		if (_state != MEDIAPLAYER_STATE.NOT_READY && _state != MEDIAPLAYER_STATE.ERROR)
			_state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (_state == MEDIAPLAYER_STATE.PLAYING)
			_state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop()
	{
		if (_state == MEDIAPLAYER_STATE.PLAYING || _state == MEDIAPLAYER_STATE.PAUSED)
			_state = MEDIAPLAYER_STATE.STOPPED;
		_pos = 0;
	}

	public MEDIAPLAYER_STATE GetCurrentState() { return _state; }

	public int GetSeekPosition() { return (int)(_pos * 1000); }

	void Update()
	{
		if (_state != MEDIAPLAYER_STATE.PLAYING)
			return;
		_pos = Math.Min(_len, _pos + Time.deltaTime);
		if (_pos >= _len)
			_state = MEDIAPLAYER_STATE.END;
	}
}
