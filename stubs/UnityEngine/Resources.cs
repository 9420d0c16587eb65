// Stands in for the Unity engine: Resources loading from the Resources/ folder, view files and asset placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		internal static Dictionary<string, string> _index;
		static readonly string[] TextExt = { ".txt", ".xml", ".bytes", ".csv", ".json" };

		static string FindFile(string path, params string[] exts)
		{
			if (_index == null)
			{
				_index = new Dictionary<string, string>();
				if (Directory.Exists(EngineLoop.ResourcesPath))
					foreach (string f in Directory.GetFiles(EngineLoop.ResourcesPath, "*", SearchOption.AllDirectories))
						_index[Path.GetRelativePath(EngineLoop.ResourcesPath, f).Replace('\\', '/').ToLowerInvariant()] = f;
			}
			foreach (string e in exts)
				if (_index.TryGetValue((path + e).ToLowerInvariant(), out string f))
					return f;
			return null;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			type = type ?? typeof(Object);
			bool untyped = type == typeof(Object);
			string kind = untyped || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? "go" : type.FullName;
			string prefab = kind == "go" ? FindFile(path, ".prefab") : null;
			string text = prefab == null && (untyped || typeof(TextAsset).IsAssignableFrom(type)) ? FindFile(path, TextExt) : null;
			if (text != null)
				kind = "text";
			if (_cache.TryGetValue(path + "|" + kind, out Object o) && !o._dead)
				return Pick(o, type);
			if (kind == "text")
				o = new TextAsset(File.ReadAllBytes(text)) { name = path.Substring(path.LastIndexOf('/') + 1), _asset = true };
			else if (prefab != null)
				o = ViewFile.Load(prefab);
			else if (typeof(TextAsset).IsAssignableFrom(type) || type.IsAbstract || type == typeof(AudioClip) && FindFile(path, ".wav", ".ogg", ".mp3") == null)
				return null;
			else
				o = Placeholder(path, kind == "go" ? typeof(GameObject) : type);
			_cache[path + "|" + kind] = o;
			return Pick(o, type);
		}

		static Object Pick(Object o, Type type) => o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : o;

		// Art with no file: a blank asset carrying the last part of its path as name (a material, a blank texture).
		internal static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				EngineLoop._building = true;
				try { return new GameObject(name); }
				finally { EngineLoop._building = false; }
			}
			Object o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			o.name = name;
			o._asset = true;
			if (o is Material m)
				m.mainTexture = (Texture)Placeholder(path, typeof(Texture));
			return o;
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (string k in _cache.Where(kv => ReferenceEquals(kv.Value, asset)).Select(kv => kv.Key).ToArray())
				_cache.Remove(k);
		}
		/// <summary>
		/// Unloads nothing and returns an operation already done; Unity frees unused assets and
		/// finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public byte[] bytes => _bytes;
		public string text => WWW.Decode(_bytes);
	}

	// Builds a prefab from a view file: <object> elements (name, active, layer, tag, position,
	// rotation, scale) with <object> and <component type="..."> children, whose other attributes set
	// fields; a value "@path" refers to an object in the same file.
	static class ViewFile
	{
		internal static GameObject Load(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			List<Action<GameObject>> refs = new List<Action<GameObject>>();
			EngineLoop._building = true;
			try
			{
				GameObject root = Build(doc.DocumentElement, null, refs);
				foreach (Action<GameObject> r in refs)
					r(root);
				return root;
			}
			finally { EngineLoop._building = false; }
		}

		static GameObject Build(XmlElement e, Transform parent, List<Action<GameObject>> refs)
		{
			GameObject g = new GameObject(e.GetAttribute("name"));
			g.transform.SetParent(parent, false);
			foreach (XmlAttribute a in e.Attributes)
				switch (a.Name)
				{
					case "active": g._active = bool.Parse(a.Value); break;
					case "layer": g.layer = int.Parse(a.Value); break;
					case "tag": g.tag = a.Value; break;
					case "position": g.transform.localPosition = (Vector3)Convert(a.Value, typeof(Vector3)); break;
					case "rotation": g.transform.localRotation = Quaternion.Euler((Vector3)Convert(a.Value, typeof(Vector3))); break;
					case "scale": g.transform.localScale = (Vector3)Convert(a.Value, typeof(Vector3)); break;
				}
			foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
				if (c.Name == "object")
					Build(c, g.transform, refs);
				else if (c.Name == "component")
				{
					Type t = EngineLoop.FindType(c.GetAttribute("type")) ?? throw new Exception("View file type not found: " + c.GetAttribute("type"));
					Component comp = g.GetComponent(t) is Component have && (t == typeof(Transform)) ? have : g.AddComponent(t);
					foreach (XmlAttribute a in c.Attributes)
						if (a.Name != "type")
							Set(comp, a.Name, a.Value, refs);
				}
			return g;
		}

		static void Set(object target, string member, string value, List<Action<GameObject>> refs)
		{
			Type type = target.GetType();
			FieldInfo f = null;
			PropertyInfo p = null;
			for (Type t = type; t != null && f == null && p == null; t = t.BaseType)
			{
				f = t.GetField(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null && !Cloner.Serialized(f))
					f = null;
				p = f == null ? t.GetProperty(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public) : null;
			}
			Type mt = f?.FieldType ?? p?.PropertyType ?? throw new Exception("View file member not found: " + type.Name + "." + member);
			Action<object> assign = v => { if (f != null) f.SetValue(target, v); else p.SetValue(target, v); };
			if (value.Contains('@'))
				refs.Add(root => assign(Convert(value, mt, root)));
			else
				assign(Convert(value, mt));
		}

		internal static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		internal static object Convert(string s, Type t, GameObject root = null)
		{
			CultureInfo ic = CultureInfo.InvariantCulture;
			Type el = t != typeof(string) ? Element(t) : null;
			if (el != null)
			{
				string[] parts = s.Length == 0 ? new string[0] : s.Split(';');
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(el, parts.Length);
					for (int i = 0; i < parts.Length; i++)
						a.SetValue(Convert(parts[i], el, root), i);
					return a;
				}
				IList l = (IList)Activator.CreateInstance(t);
				foreach (string part in parts)
					l.Add(Convert(part, el, root));
				return l;
			}
			if (s.StartsWith("@") && typeof(Object).IsAssignableFrom(t))
			{
				Transform tr = root.transform.Find(s.Substring(1)) ?? throw new Exception("View file reference not found: " + s);
				return t == typeof(GameObject) || t == typeof(Object) ? tr.gameObject : t == typeof(Transform) ? tr : (object)tr.gameObject.GetComponent(t);
			}
			if (t == typeof(string))
				return s;
			if (t.IsEnum)
				return Enum.Parse(t, s, true);
			if (typeof(Object).IsAssignableFrom(t))
				return Resources.Load(s, t);
			float[] v = t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion)
				? s.Split(',').Select(x => float.Parse(x.Trim(), ic)).Concat(new float[4]).ToArray() : null;
			if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
			if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
			if (t == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
			if (t == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
			if (t == typeof(Rect)) return new Rect(v[0], v[1], v[2], v[3]);
			if (t == typeof(Color)) return new Color(v[0], v[1], v[2], s.Split(',').Length > 3 ? v[3] : 1f);
			return System.Convert.ChangeType(s, t, ic);
		}
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, made on first request and reused after; Unity returns null for
		/// a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => _found.TryGetValue(name, out Shader s) ? s : _found[name] = new Shader { name = name, _asset = true };
	}

	public class Material : Object
	{
		Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material() { }
		public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; _props = new Dictionary<string, object>(source._props); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetFloat(string name, float value) => _props[name] = value;
		public void SetColor(string name, Color value) => _props[name] = value;
		public void SetTexture(string name, Texture value) => _props[name] = value;
		public Texture GetTexture(string name) => _props.TryGetValue(name, out object v) ? v as Texture : null;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class Font : Object
	{
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Plain fields, so writing into the returned array changes the mesh; Unity's vertices and
		/// colors getters return copies, and changes must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
	}
}
