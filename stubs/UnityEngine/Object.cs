// Stands in for the Unity engine: Object with its fake null, GameObject and Component.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _ids;
		int _id = ++_ids;
		internal void NewId() => _id = ++_ids;
		internal bool _dead, _asset;
		string _name;
		public virtual string name { get => _name ?? ""; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object x ? this == x : o == null && _dead;
		public override int GetHashCode() => _id;
		static bool Gone(Object o) => o is null || o._dead;
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Gone(o);

		public static void Destroy(Object o) => Destroy(o, 0f);
		public static void Destroy(Object o, float t) => EngineLoop.Destroy(o, t);
		public static void DestroyImmediate(Object o) => EngineLoop.DestroyNow(o);
		/// <summary>
		/// allowDestroyingAssets is ignored here; in Unity, destroying an asset with it false is
		/// refused with an error.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) => EngineLoop.DestroyNow(o);
		public static Object Instantiate(Object o) => Cloner.Clone(o, null, null);
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) => Cloner.Clone(o, position, rotation);
		/// <summary>
		/// Gathers only scene objects with their components and assets cached by Resources.Load, so
		/// objects made with new, such as a Material, are missed; Unity returns every loaded object
		/// of the type.
		/// </summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type t)
		{
			IEnumerable<Object> all = EngineLoop.SceneObjects().SelectMany(g => g._comps.Cast<Object>().Prepend(g)).Concat(Resources._cache.Values.Where(o => o != null));
			Object[] found = all.Where(o => t.IsInstanceOfType(o)).Distinct().ToArray();
			Array a = Array.CreateInstance(t, found.Length);
			Array.Copy(found, a, found.Length);
			return (Object[])a;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _comps = new List<Component>();
		internal bool _active = true;
		/// <summary>
		/// Any int is accepted; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag; Unity throws when a tag not defined in the project is
		/// assigned.
		/// </summary>
		public string tag = "Untagged";
		public bool isStatic;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_asset = EngineLoop._building;
			transform = (Transform)EngineLoop.Attach(this, typeof(Transform), false);
			if (!_asset)
				EngineLoop._roots.Add(transform);
		}
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (_active == value)
				return;
			_active = value;
			EngineLoop.Refresh(this);
		}

		public Component AddComponent(Type t) => EngineLoop.Attach(this, t, true);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(EngineLoop.FindType(className));

		public Component GetComponent(Type t) => _comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c._dead);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => _comps.FirstOrDefault(c => c.GetType().Name == type && !c._dead);
		public Component[] GetComponents(Type t) => _comps.Where(c => t.IsInstanceOfType(c) && !c._dead).ToArray();
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type t) => GetComponentsInChildren(t, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			Collect(this, t, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject g, Type t, bool inactive, List<Component> list)
		{
			if (!inactive && !g.activeInHierarchy)
				return;
			list.AddRange(g.GetComponents(t));
			foreach (Transform c in g.transform._children.ToArray())
				Collect(c.gameObject, t, inactive, list);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.SendTo(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			foreach (MonoBehaviour b in GetComponentsInChildren(typeof(MonoBehaviour)))
				got |= Messages.Send(b, method, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (Transform r in EngineLoop._roots.ToArray())
				{
					if (r.name != parts[0])
						continue;
					Transform t = parts.Length > 1 ? r.Find(parts[1]) : r;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				if (rooted)
					return null;
				foreach (GameObject g in EngineLoop.SceneObjects())
				{
					Transform t = g.transform.Find(name);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;
		public override string name { get => _go != null ? _go.name : base.name; set { if (_go != null) _go.name = value; else base.name = value; } }
		public string tag { get => _go.tag; set => _go.tag = value; }
		public Component GetComponent(Type t) => _go.GetComponent(t);
		public T GetComponent<T>() => _go.GetComponent<T>();
		public Component GetComponent(string type) => _go.GetComponent(type);
		public Component[] GetComponents(Type t) => _go.GetComponents(t);
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public Component GetComponentInChildren(Type t) => _go.GetComponentInChildren(t);
		public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => _go.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.SendMessage(method, value, options);
		public void SendMessage(string method, SendMessageOptions options) => _go.SendMessage(method, null, options);
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.BroadcastMessage(method, value, options);
		public void BroadcastMessage(string method, SendMessageOptions options) => _go.BroadcastMessage(method, null, options);
		public Renderer renderer => _go.renderer;
		public Camera camera => _go.camera;
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour m && _go != null)
					EngineLoop.Refresh(m);
			}
		}
	}
}
