using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the requested background music and sound effects. Sounds asked for during a frame are
/// started in Update on AudioSources under the sound object; one bgm plays at a time.
/// </summary>
public class SoundMgr
{
	/// <summary>
	/// Loads and caches the audio clips by name from Sound/.
	/// </summary>
	public class SoundFactory
	{
		private Dictionary<string, AudioClip> _clipDic = new Dictionary<string, AudioClip>();

		public AudioClip SearchAudioRes(string soundName, bool keep)
		{
			AudioClip clip;
			if (_clipDic.TryGetValue(soundName, out clip))
				return clip;

			clip = ResourcesBundle.Load("Sound/" + soundName, typeof(AudioClip)) as AudioClip;
			if (keep)
				_clipDic.Add(soundName, clip);
			return clip;
		}

		public void Clear()
		{
			_clipDic.Clear();
		}
	}

	private class Sound
	{
		public string _name;
		public bool _overlap;
		public AudioSource _source;
	}

	public SoundFactory _soundFactory = null;

	private GameObject _soundGo = null;
	private AudioSource _bgmSource = null;
	private List<string> _bgmList = new List<string>();
	private Dictionary<int, Sound> _soundDic = new Dictionary<int, Sound>();
	private int _nextSoundKey = 0;

	public void Init()
	{
		_soundFactory = new SoundFactory();
		_soundGo = new GameObject("SoundMgr");
		_bgmSource = _soundGo.AddComponent<AudioSource>();
		_bgmSource.loop = true;
	}

	public void Uninit()
	{
		AllClearSound();
		ClearBgm();
		if (_soundFactory != null)
			_soundFactory.Clear();
		Object.Destroy(_soundGo);
		_soundGo = null;
	}

	public void AddBgm(string bgmName)
	{
		_bgmList.Add(bgmName);
	}

	public void ClearBgm()
	{
		_bgmList.Clear();
		if (_bgmSource != null)
		{
			_bgmSource.Stop();
			_bgmSource.clip = null;
		}
	}

	/// <summary>
	/// Returns the key that ClearSound takes. A sound that may not overlap is not started while the
	/// same sound still plays.
	/// </summary>
	public int AddSound(string soundName, bool overlap = true)
	{
		Sound sound = new Sound();
		sound._name = soundName;
		sound._overlap = overlap;
		_soundDic.Add(_nextSoundKey, sound);
		return _nextSoundKey++;
	}

	public void ClearSound(int soundKey)
	{
		Sound sound;
		if (!_soundDic.TryGetValue(soundKey, out sound))
			return;

		if (sound._source != null)
			Object.Destroy(sound._source);
		_soundDic.Remove(soundKey);
	}

	public void AllClearSound()
	{
		foreach (int soundKey in new List<int>(_soundDic.Keys))
			ClearSound(soundKey);
	}

	public void Update()
	{
		if (_soundFactory == null)
			return;

		// The last bgm asked for wins.
		if (_bgmList.Count > 0)
		{
			string bgmName = _bgmList[_bgmList.Count - 1];
			_bgmList.Clear();
			if (_bgmSource.clip == null || _bgmSource.clip.name != bgmName)
			{
				_bgmSource.clip = _soundFactory.SearchAudioRes(bgmName, false);
				_bgmSource.Play();
			}
		}

		if (_soundDic.Count == 0)
			return;

		foreach (int soundKey in new List<int>(_soundDic.Keys))
		{
			Sound sound = _soundDic[soundKey];
			if (sound._source == null)
			{
				if (!sound._overlap && IsPlaying(sound._name))
				{
					_soundDic.Remove(soundKey);
					continue;
				}
				sound._source = _soundGo.AddComponent<AudioSource>();
				sound._source.clip = _soundFactory.SearchAudioRes(sound._name, false);
				sound._source.Play();
			}
			else if (!sound._source.isPlaying)
			{
				ClearSound(soundKey);
			}
		}
	}

	private bool IsPlaying(string soundName)
	{
		foreach (Sound sound in _soundDic.Values)
		{
			if (sound._source != null && sound._name == soundName)
				return true;
		}
		return false;
	}
}
