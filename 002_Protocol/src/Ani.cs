using UnityEngine;

/// <summary>
/// Spine animation helpers on track 0. Idle motions loop, others play once. A name the skeleton
/// does not hold is skipped, so a model without some motion keeps its current one.
/// </summary>
public class Ani
{
	public static void Play(SkeletonAnimation skelAni, string aniName, string nextAniName = null)
	{
		if (HasAni(skelAni, aniName))
		{
			skelAni.state.SetAnimation(0, aniName, IsIdle(aniName));
		}
		// The follow-up starts when the first motion ends.
		if (nextAniName != null && HasAni(skelAni, nextAniName))
		{
			skelAni.state.AddAnimation(0, nextAniName, IsIdle(nextAniName), 0f);
		}
	}

	public static void PlayLoop(SkeletonAnimation skelAni, string aniName)
	{
		if (HasAni(skelAni, aniName))
		{
			skelAni.state.SetAnimation(0, aniName, true);
		}
	}

	public static void Stop(SkeletonAnimation skelAni)
	{
		skelAni.state.ClearTracks();
	}

	/// <summary>
	/// A looping motion counts as playing; with a name, only that motion counts.
	/// </summary>
	public static bool IsPlaying(SkeletonAnimation skelAni, string aniName = null)
	{
		Spine.TrackEntry entry = skelAni.state.GetCurrent(0);
		if (entry == null || (aniName != null && entry.Animation.Name != aniName))
		{
			return false;
		}
		return entry.Loop || entry.Time < entry.EndTime;
	}

	public static float GetDur(SkeletonAnimation skelAni, string aniName, float defaultDur = 0f)
	{
		Spine.Animation ani = skelAni.skeleton.Data.FindAnimation(aniName);
		return ani != null ? ani.Duration : defaultDur;
	}

	static bool IsIdle(string aniName)
	{
		return aniName.StartsWith("Idle");
	}

	static bool HasAni(SkeletonAnimation skelAni, string aniName)
	{
		return aniName != null && aniName.Length > 0 && skelAni.skeleton.Data.FindAnimation(aniName) != null;
	}
}
