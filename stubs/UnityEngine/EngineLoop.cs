// Stands in for the Unity engine: the player loop that runs scripts, coroutines and destroys frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly string _repo = FindRepo();
		public static string ResourcesPath = _repo != null ? Path.Combine(_repo, "Resources") : "Resources";
		public static string DataPath = Environment.GetEnvironmentVariable("PJ1_DATA") ?? (_repo != null ? Path.Combine(_repo, ".data") : ".data");
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested { get; internal set; }
		public static IEnumerable<GameObject> Roots => _roots.Select(t => t.gameObject).ToArray();

		internal static readonly List<Transform> _roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(Object o, double at)> _destroys = new List<(Object, double)>();
		internal static bool _building, _inStep;
		internal static double _time, _real;
		internal static int _frame;

		static string FindRepo()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
						return d.FullName;
			return null;
		}

		public static void Reset()
		{
			foreach (Transform t in _roots.ToArray())
				DestroyNow(t.gameObject);
			_roots.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_destroys.Clear();
			_time = _real = 0;
			_frame = 0;
			Time.timeScale = 1f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.targetFrameRate = -1;
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			QuitRequested = false;
			Camera._main = null;
			Input._pending.Clear();
			Input._down.Clear();
			Input._up.Clear();
			Resources._cache.Clear();
			Resources._index = null;
			PlayerPrefs._prefs = null;
			// Random restarts from a fixed seed on every Reset, so runs repeat exactly; Unity
			// seeds its generator differently at each start.
			Random._rng = new System.Random(0);
		}

		public static void Step()
		{
			WWW.WaitFrame();
			_inStep = true;
			Time.unscaledDeltaTime = FrameStep;
			Time.deltaTime = FrameStep * Time.timeScale;
			Input.NextFrame();
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._onEnabled && !b._started && !b._dead)
				{
					b._started = true;
					Call(b, "Start");
				}
			// No FixedUpdate or physics pass runs in this loop; Unity calls FixedUpdate zero or
			// more times per frame before Update.
			RunAll("Update");
			RunCoroutines(false);
			RunAll("LateUpdate");
			// Coroutines waiting on WaitForEndOfFrame resume here, ahead of OnGUI; in Unity they
			// resume only after rendering and OnGUI have finished for the frame.
			RunCoroutines(true);
			RunAll("OnGUI");
			GUI._pressed = null;
			foreach ((Object o, double at) d in _destroys.ToArray())
				if (d.at <= _time)
				{
					_destroys.Remove(d);
					DestroyNow(d.o);
				}
			_inStep = false;
			_frame++;
			_time += Time.deltaTime;
			_real += FrameStep;
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float realSeconds) { double end = _real + realSeconds - 1e-6; while (_real < end) Step(); }
		public static void RunUntil(Func<bool> done, int maxFrames) { for (int i = 0; i < maxFrames && !done(); i++) Step(); }
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (!b._dead)
					Call(b, "OnApplicationPause", paused);
		}
		internal static void Quit()
		{
			QuitRequested = true;
			// OnApplicationQuit goes to every live behaviour, disabled and inactive ones included,
			// and nothing is destroyed afterwards; in Unity the quitting scene then unloads and
			// scripts get OnDisable and OnDestroy.
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (!b._dead)
					Call(b, "OnApplicationQuit");
		}

		static void RunAll(string method)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._onEnabled && b._started && !b._dead)
					Call(b, method);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			Stack<Transform> st = new Stack<Transform>(Enumerable.Reverse(_roots.ToArray()));
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				yield return t.gameObject;
				for (int i = t._children.Count - 1; i >= 0; i--)
					st.Push(t._children[i]);
			}
		}

		internal static object Call(MonoBehaviour b, string method, object arg = null)
		{
			object r = Messages.Invoke(b, method, arg, out _);
			// Any message that returns an enumerator is run as a coroutine here, Update and
			// LateUpdate included; Unity refuses coroutine forms of Update, LateUpdate and
			// FixedUpdate.
			if (r is IEnumerator e && !b._dead)
				b.StartCoroutine(e, null);
			return r;
		}

		internal static Component Attach(GameObject g, Type t, bool live)
		{
			if (t == null)
				return null;
			Component c = (Component)Activator.CreateInstance(t, true);
			c._go = g;
			c._asset = g._asset;
			g._comps.Add(c);
			if (c is MonoBehaviour m && !g._asset)
			{
				_behaviours.Add(m);
				if (live)
					Refresh(m);
			}
			return c;
		}

		internal static void Refresh(GameObject g)
		{
			if (g._asset || g._dead)
				return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
				Refresh(b);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b._dead || b._asset || Cloner._depth > 0)
				return;
			bool active = b._go.activeInHierarchy;
			if (active && !b._awoken)
			{
				b._awoken = true;
				Call(b, "Awake");
				if (b._dead)
					return;
			}
			bool on = b._go.activeInHierarchy && b._enabled && b._awoken;
			if (on != b._onEnabled)
			{
				b._onEnabled = on;
				Call(b, on ? "OnEnable" : "OnDisable");
			}
			if (!b._go.activeInHierarchy)
				Stop(c => c._owner == b);
		}

		internal static void Destroy(Object o, float t)
		{
			if (o is null || o._dead)
				return;
			if (o._asset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			_destroys.Add((o, _time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o._dead)
				return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform._children.ToArray())
					DestroyNow(c.gameObject);
				foreach (Component c in g._comps.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				if (g.transform._parent != null)
					g.transform._parent._children.Remove(g.transform);
				_roots.Remove(g.transform);
				g.transform._dead = true;
				g._dead = true;
			}
			else if (o is Component c)
			{
				if (c is Transform)
					return;
				if (c is MonoBehaviour b)
				{
					if (b._onEnabled)
					{
						b._onEnabled = false;
						Call(b, "OnDisable");
					}
					if (b._awoken)
						Call(b, "OnDestroy");
					Stop(x => x._owner == b);
					_behaviours.Remove(b);
				}
				c._go._comps.Remove(c);
				c._dead = true;
			}
			else
			{
				o._dead = true;
			}
		}

		internal static void Stop(Predicate<Coroutine> p)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (p(c))
					End(c);
		}

		static void End(Coroutine c)
		{
			c._done = true;
			_coroutines.Remove(c);
		}

		internal static void Advance(Coroutine c)
		{
			while (true)
			{
				bool more;
				try
				{
					more = c._e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					more = false;
				}
				if (!more || c._done)
				{
					End(c);
					foreach (Coroutine p in _coroutines.ToArray())
						if (p._wait == c && !p._done && !p._owner._dead)
							Advance(p);
					return;
				}
				object y = c._e.Current;
				if (y is IEnumerator nested)
					y = c._owner.StartCoroutine(nested, null);
				c._wait = y;
				c._frame = _inStep ? _frame : _frame - 1;
				if (y is WaitForSeconds w)
					c._until = _time + w._s;
				if (!(y is Coroutine k && k._done))
					return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c._wait)
			{
				case WaitForSeconds _: return _time >= c._until - 1e-6;
				case WaitForEndOfFrame _: return endOfFrame;
				case Coroutine k: return k._done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return _frame > c._frame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done)
					continue;
				if (c._owner._dead || !c._owner._go.activeInHierarchy)
				{
					End(c);
					continue;
				}
				if ((c._wait is WaitForEndOfFrame) == endOfFrame && Ready(c, endOfFrame))
					Advance(c);
			}
		}

		internal static Type FindType(string name)
		{
			if (_types.TryGetValue(name, out Type t))
				return t;
			IEnumerable<Assembly> asms = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft") && !a.FullName.StartsWith("netstandard") && !a.FullName.StartsWith("mscorlib"))
				.OrderBy(a => a == typeof(EngineLoop).Assembly ? 1 : 0);
			foreach (Assembly a in asms)
				if ((t = a.GetType(name) ?? a.GetType("UnityEngine." + name)) != null)
					break;
			if (t != null)
				_types[name] = t;
			return t;
		}
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, Type), Caller> _cache = new Dictionary<(Type, string, Type), Caller>();

		// The method as a typed delegate, so that every frame of a call made here has a type (as in
		// the engine), not a reflection stub's.
		abstract class Caller { public abstract object Call(object target, object arg); }
		sealed class C0<T> : Caller { public Action<T> F; public override object Call(object t, object a) { F((T)t); return null; } }
		sealed class C0R<T, R> : Caller { public Func<T, R> F; public override object Call(object t, object a) => F((T)t); }
		sealed class C1<T, A> : Caller { public Action<T, A> F; public override object Call(object t, object a) { F((T)t, (A)a); return null; } }
		sealed class C1R<T, A, R> : Caller { public Func<T, A, R> F; public override object Call(object t, object a) => F((T)t, (A)a); }

		static Caller MakeCaller(MethodInfo m)
		{
			if (m == null)
				return null;
			List<Type> ts = new List<Type> { m.DeclaringType };
			ts.AddRange(m.GetParameters().Select(p => p.ParameterType));
			bool v = m.ReturnType == typeof(void);
			if (!v)
				ts.Add(m.ReturnType);
			Type g = ts.Count == 1 ? typeof(C0<>) : ts.Count == 3 ? typeof(C1R<,,>) : v ? typeof(C1<,>) : typeof(C0R<,>);
			Caller c = (Caller)Activator.CreateInstance(g.MakeGenericType(ts.ToArray()));
			FieldInfo f = c.GetType().GetField("F");
			f.SetValue(c, m.CreateDelegate(f.FieldType));
			return c;
		}

		static Caller Find(Type type, string name, Type arg)
		{
			if (_cache.TryGetValue((type, name, arg), out Caller found))
				return found;
			MethodInfo m = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 && (m == null || arg == null))
						m = mi;
					else if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsAssignableFrom(arg))
						m = mi;
					else if (ps.Length == 1 && arg == null && m == null && !ps[0].ParameterType.IsValueType)
						m = mi;
				}
			return _cache[(type, name, arg)] = MakeCaller(m);
		}

		internal static object Invoke(MonoBehaviour b, string name, object value, out bool found)
		{
			Caller m = Find(b.GetType(), name, value?.GetType());
			found = m != null;
			if (m == null)
				return null;
			try
			{
				return m.Call(b, value);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				return null;
			}
		}

		internal static bool Send(MonoBehaviour b, string name, object value)
		{
			object r = Invoke(b, name, value, out bool found);
			if (r is IEnumerator e)
				b.StartCoroutine(e, null);
			return found;
		}

		internal static bool SendTo(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy)
				return true;
			bool got = false;
			foreach (Component c in g._comps.ToArray())
				if (c is MonoBehaviour b && !b._dead)
					got |= Send(b, name, value);
			return got;
		}
	}
}
