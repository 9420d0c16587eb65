// Stands in for the Unity engine: Time, Input, Screen, Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time => (float)EngineLoop._time;
		public static float unscaledTime => (float)EngineLoop._real;
		public static int frameCount => EngineLoop._frame;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		public static void PressKey(KeyCode key) => _pending.Add(key);
		internal static void NextFrame()
		{
			_up.Clear();
			_up.UnionWith(_down);
			_down.Clear();
			_down.UnionWith(_pending);
			_pending.Clear();
		}
		/// <summary>
		/// A key from PressKey stays in the down set for exactly one frame, so GetKey matches
		/// GetKeyDown here, whereas in Unity GetKey stays true for every frame a key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => _down.Contains(key);
		public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
		static KeyCode Key(string name) => name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : name == "up" || name == "down" || name == "left" || name == "right" ? (KeyCode)Enum.Parse(typeof(KeyCode), name + "Arrow", true) : (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	// The device is this machine.
	public static class SystemInfo
	{
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the real
		/// screen.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Fixed at Android in this stub, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string version => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game")?.GetName().Version.ToString(3) ?? "1.0.0";
		public static int targetFrameRate = -1;
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineLoop.DataPath); return EngineLoop.DataPath; } }
		public static string dataPath => Path.Combine(persistentDataPath, "Data");
		/// <summary>
		/// Prints the link to the console instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		public static void Quit() => EngineLoop.Quit();
		/// <summary>
		/// Empty body: nothing is loaded, unlike Unity, which adds the named level to the current
		/// scene.
		/// </summary>
		public static void LoadLevelAdditive(string name) { }
	}

	public static class Debug
	{
		static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
		public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> _prefs;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (_prefs != null)
					return _prefs;
				_prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3)
							continue;
						string v = Uri.UnescapeDataString(p[2]);
						_prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return _prefs;
			}
		}
		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Prefs)
				lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	}
}
