using UnityEngine;

/// <summary>
/// Plays a state of the Animator on the same object and calls back once the state has played
/// through (at once for a state without length).
/// </summary>
public class AnimatorPlayer : MonoBehaviour
{
	// Invalid keeps the state's own setting: played once. Repeat plays it again after each call.
	public enum Loop
	{
		Invalid,
		Repeat,
	}

	string _stateName;
	System.Action _callback;
	Loop _loop;

	/// <summary>
	/// With restart false a state already playing goes on and only the callback changes.
	/// </summary>
	public void AnimatorPlayCallback(string stateName, System.Action callback, bool restart = true, Loop loop = Loop.Invalid)
	{
		bool playing = _stateName == stateName;
		_stateName = stateName;
		_callback = callback;
		_loop = loop;
		if (restart || !playing)
			GetComponent<Animator>().Play(stateName, 0);
	}

	void Update()
	{
		if (_stateName == null)
			return;
		AnimatorStateInfo info = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		if (!info.IsName(_stateName) || (info.length > 0f && info.normalizedTime < 1f))
			return;

		System.Action callback = _callback;
		if (_loop == Loop.Repeat)
			GetComponent<Animator>().Play(_stateName, 0);
		else
			_stateName = null;
		if (callback != null)
			callback();
	}
}
