// Stands in for the Unity engine: cameras, renderers, colliders, animators, particles, audio and GUI, as plain state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static Camera _main;
		public float orthographicSize = 5f, depth;
		static bool Usable(Camera c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
		public static Camera main
		{
			get
			{
				if (Usable(_main) && _main.tag == "MainCamera")
					return _main;
				return _main = allCameras.FirstOrDefault(c => c.tag == "MainCamera");
			}
		}
		public static Camera[] allCameras => EngineLoop.SceneObjects().SelectMany(g => g.GetComponents<Camera>()).Where(Usable).OrderBy(c => c.depth).ToArray();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material _instance;
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, _instance))
					sharedMaterial = _instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				return sharedMaterial;
			}
			set { sharedMaterial = _instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public MeshFilter() { mesh = new Mesh(); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public struct AnimatorStateInfo
	{
		internal int _hash;
		public float length, normalizedTime;
		public bool IsName(string name) => name.GetHashCode() == _hash;
	}

	// No clips exist: every state lasts 1 s of game time, counted from its Play.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		readonly Dictionary<int, (string name, float start)> _states = new Dictionary<int, (string, float)>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public void Play(string stateName, int layer = -1) => _states[Math.Max(layer, 0)] = (stateName, Time.time);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => _states.TryGetValue(layer, out var s)
			? new AnimatorStateInfo { _hash = s.name.GetHashCode(), length = 1f, normalizedTime = Time.time - s.start } : new AnimatorStateInfo { length = 1f };
		public void SetBool(string name, bool value) => _bools[name] = value;
		public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;
	}

	public class RuntimeAnimatorController : Object { }

	// Plays for duration seconds of game time, or until stopped when looping.
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop, playOnAwake = true;
		float _start = float.NaN, _made = Time.time;
		float Begin => float.IsNaN(_start) ? (playOnAwake ? _made : -1f) : _start;
		public bool isPlaying => Begin >= 0f && (loop || Time.time - Begin < duration);
		public void Play() => _start = Time.time;
		public void Stop() => _start = -1f;
		/// <summary>
		/// Same answer as isPlaying, so nothing outlives a Stop here; in Unity, IsAlive stays true
		/// after Stop until the particles already emitted have died.
		/// </summary>
		public bool IsAlive() => isPlaying;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// A source starts stopped because there is no playOnAwake here; in Unity a source with a
		/// clip plays on awake by default.
		/// </summary>
		float _start = -1f;
		public bool isPlaying => _start >= 0f && clip != null && (loop || Time.time - _start < clip.length);
		public void Play() => _start = Time.time;
		public void Stop() => _start = -1f;
	}

	public static class GUI
	{
		internal static string _pressed;
		// Stand-in only: the host presses the button of this text for the next OnGUI pass.
		public static void Press(string text) => _pressed = text;
		/// <summary>
		/// The position is ignored, so every button showing the pressed text reports a click in
		/// that pass; Unity tests the click against the button's rectangle.
		/// </summary>
		public static bool Button(Rect position, string text) => text == _pressed;
	}

	public static class Social
	{
		static SocialPlatforms.ISocialPlatform _active;
		public static SocialPlatforms.ISocialPlatform Active { get => _active ?? (_active = new SocialPlatforms.Local()); set => _active = value; }
		public static SocialPlatforms.ILocalUser localUser => Active.localUser;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
	}

	// The default platform has no sign-in service behind it: authentication fails.
	public class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;
		public string userName => "";
		public string id => "0";
		public bool authenticated => false;
		/// <summary>
		/// Always reports failure; Unity's local platform signs its local user in instead.
		/// </summary>
		public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		public void Authenticate(ILocalUser user, Action<bool> callback) => user.Authenticate(callback);
	}
}
