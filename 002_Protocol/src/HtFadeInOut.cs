using UnityEngine;

/// <summary>
/// On the fade page: a full-screen sprite whose alpha is 1 when faded out and goes back to 0 on
/// FadeIn after the given frames and seconds of delay.
/// </summary>
public class HtFadeInOut : MonoBehaviour
{
	public UISprite _fadeSprite;

	private int _delayFrameCnt = 0;
	private float _delayTime = 0.0f;
	private float _duration = 0.0f;
	private float _time = 0.0f;
	private bool _isFadeIn = false;

	public void FadeOut()
	{
		_isFadeIn = false;
		_fadeSprite.alpha = 1.0f;
	}

	public void FadeCancle()
	{
		_isFadeIn = false;
		_fadeSprite.alpha = 0.0f;
	}

	public void FadeIn(int startDelayFrameCnt, float duration, float delayTime)
	{
		_delayFrameCnt = startDelayFrameCnt;
		_delayTime = delayTime;
		_duration = duration;
		_time = 0.0f;
		_isFadeIn = true;
	}

	void Update()
	{
		if (!_isFadeIn)
			return;

		if (_delayFrameCnt > 0)
		{
			_delayFrameCnt--;
			return;
		}

		_time += Time.deltaTime;
		if (_time < _delayTime)
			return;

		float rate = _duration > 0.0f ? (_time - _delayTime) / _duration : 1.0f;
		_fadeSprite.alpha = 1.0f - Mathf.Min(rate, 1.0f);
		if (rate >= 1.0f)
			_isFadeIn = false;
	}
}
