using UnityEngine;

/// <summary>
/// Hooked to a skeleton's animation events: an event plays the sound it names.
/// </summary>
public class FeedBackComponent : MonoBehaviour
{
	public void EventCallBack(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		Pj1._soundMgr.AddSound(e.Data.Name, false);
	}
}
