// Stands in for the Spine runtime (spine-csharp and spine-unity): skeleton data, animation state
// and the SkeletonAnimation component, played in game time without art. Data made for a name
// answers every animation name it is asked for with an animation of a fixed length (env
// PJ1_SPINE_ANIM_SECONDS, default 1 second).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration;
		public string Name => name;
		public float Duration => duration;
		public Animation(string name, float duration) { this.name = name; this.duration = duration; }
	}

	public class SkeletonData
	{
		static float? _len;
		public List<Animation> Animations = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			if (string.IsNullOrEmpty(animationName))
				return null;
			lock (Animations)
			{
				Animation a = Animations.Find(x => x.name == animationName);
				if (a == null)
				{
					_len ??= float.TryParse(Environment.GetEnvironmentVariable("PJ1_SPINE_ANIM_SECONDS"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) && s > 0 ? s : 1f;
					Animations.Add(a = new Animation(animationName, _len.Value));
				}
				return a;
			}
		}
	}

	public class Skeleton
	{
		public SkeletonData Data;
		public float r = 1, g = 1, b = 1, a = 1;
		public Skeleton(SkeletonData data) { Data = data; }
	}

	public class AnimationStateData
	{
		public SkeletonData skeletonData;
		public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
	}

	public class EventData
	{
		public string Name;
	}

	public class Event
	{
		public EventData Data;
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		public Animation Animation;
		public bool Loop;
		public float Time, EndTime;
		internal float LastTime, Delay;
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event StartEndDelegate End;
		public event EventDelegate Event; // raised by an animation's event keys; blank data has none
		public event CompleteDelegate Complete;

		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		public AnimationStateData Data { get; }
		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < _tracks.Count ? _tracks[trackIndex] : null; }

		TrackEntry NewEntry(string animationName, bool loop)
		{
			Animation a = Data.skeletonData.FindAnimation(animationName);
			if (a == null)
				throw new ArgumentException("Animation not found: " + animationName);
			return new TrackEntry { Animation = a, Loop = loop, EndTime = a.duration };
		}

		void SetCurrent(int i, TrackEntry e)
		{
			while (_tracks.Count <= i)
				_tracks.Add(null);
			TrackEntry cur = _tracks[i];
			if (cur != null)
				End?.Invoke(this, i);
			_tracks[i] = e;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry e = NewEntry(animationName, loop);
			SetCurrent(trackIndex, e);
			return e;
		}

		// Queued after the track's last entry; a delay <= 0 counts from that entry's end.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry e = NewEntry(animationName, loop), last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, e);
				return e;
			}
			while (last.next != null)
				last = last.next;
			last.next = e;
			e.Delay = delay <= 0 ? delay + last.EndTime : delay;
			return e;
		}

		public void ClearTrack(int trackIndex)
		{
			if (GetCurrent(trackIndex) != null)
				SetCurrent(trackIndex, null);
		}

		public void ClearTracks()
		{
			for (int i = 0; i < _tracks.Count; i++)
				ClearTrack(i);
		}

		// Advances every track: complete on each loop or at the end, then the queued entry or,
		// for a finished one-shot animation, the end of the track.
		public void Update(float delta)
		{
			for (int i = 0; i < _tracks.Count; i++)
			{
				TrackEntry cur = _tracks[i];
				if (cur == null)
					continue;
				float end = cur.EndTime, time = cur.Time + delta;
				cur.Time = time;
				if (end > 0 && (cur.Loop ? (int)(cur.LastTime / end) < (int)(time / end) : cur.LastTime < end && time >= end))
					Complete?.Invoke(this, i, (int)(time / end));
				TrackEntry next = cur.next;
				if (next != null && time >= next.Delay)
				{
					next.Time = time - next.Delay;
					SetCurrent(i, next);
				}
				else if (next == null && !cur.Loop && time >= end)
					ClearTrack(i);
				else
					cur.LastTime = time;
			}
		}
	}
}

// The Unity side: a data asset that builds blank skeleton data, and the playing component.
public class SkeletonDataAsset : UnityEngine.Object
{
	Spine.SkeletonData _data;

	public Spine.SkeletonData GetSkeletonData(bool quiet)
	{
		lock (this)
			return _data ??= new Spine.SkeletonData();
	}
}

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop;
	public float timeScale = 1;
	[SerializeField] string _animationName;
	Spine.Skeleton _skeleton;
	Spine.AnimationState _state;

	public Spine.Skeleton skeleton { get { Init(); return _skeleton; } }
	public Spine.AnimationState state { get { Init(); return _state; } }

	// Setting a name plays it on track 0 (looping as loop says); an empty name clears the track.
	public string animationName
	{
		get { Spine.TrackEntry e = _state?.GetCurrent(0); return e != null ? e.Animation.name : _animationName; }
		set
		{
			_animationName = value;
			if (_state == null)
				return;
			if (string.IsNullOrEmpty(value))
				_state.ClearTrack(0);
			else
				_state.SetAnimation(0, value, loop);
		}
	}

	void Init()
	{
		if (_state != null)
			return;
		Spine.SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new Spine.SkeletonData();
		_skeleton = new Spine.Skeleton(data);
		_state = new Spine.AnimationState(new Spine.AnimationStateData(data));
		if (!string.IsNullOrEmpty(_animationName))
			_state.SetAnimation(0, _animationName, loop);
	}

	void Awake() { Init(); }

	void Update() { state.Update(Time.deltaTime * timeScale); }
}
