// Stands in for the Unity engine: Instantiate, copying a hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static int _depth;
		static readonly object Skip = new object();

		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			if (o is null || o._dead)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o as Component)?._go;
			if (src == null)
			{
				// Any object other than a Material is copied member by member, so its list, array
				// and class fields keep pointing at the source's objects; Unity's Instantiate
				// copies their serialized data instead.
				Object copy = o is Material m ? new Material(m) : (Object)CloneObject(o);
				copy.name = o.name + "(Clone)";
				copy._asset = false;
				copy.NewId();
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			bool building = EngineLoop._building;
			EngineLoop._building = false;
			_depth++;
			try
			{
				root = Build(src, null, map);
				foreach (KeyValuePair<object, object> kv in map)
					if (kv.Key is Component c && !(c is Transform))
						CopyFields(c, kv.Value, map);
			}
			finally
			{
				_depth--;
				EngineLoop._building = building;
			}
			root.name = src.name + "(Clone)";
			if (pos.HasValue)
				root.transform.position = pos.Value;
			if (rot.HasValue)
				root.transform.rotation = rot.Value;
			if (_depth == 0)
				EngineLoop.Refresh(root);
			return (Object)map[o];
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, _active = src._active };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.SetParent(parent, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src._comps)
				if (!(c is Transform))
					map[c] = EngineLoop.Attach(g, c.GetType(), false);
			foreach (Transform child in src.transform._children)
				Build(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !Serialized(f))
						continue;
					object v = Copy(f.GetValue(src), f.FieldType, map);
					if (v != Skip)
						f.SetValue(dst, v);
				}
		}

		// Unity's serialization rules: public or [SerializeField] fields; of plain values, engine objects,
		// [Serializable] classes and arrays/lists of them.
		internal static bool Serialized(FieldInfo f) => f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		static bool Ser(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t != typeof(object) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		static int _nest;

		static object Copy(object v, Type ft, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out object m) ? m : o;
			Type el = ViewFile.Element(ft);
			if (el != null)
			{
				if (!Ser(el))
					return Skip;
				IList src = (IList)v, n = ft.IsArray ? Array.CreateInstance(el, src.Count) : (IList)Activator.CreateInstance(ft);
				for (int i = 0; i < src.Count; i++)
				{
					object e = Copy(src[i], el, map);
					if (ft.IsArray)
						n[i] = e;
					else
						n.Add(e);
				}
				return n;
			}
			if (!Ser(ft) || _nest > 7)
				return Skip;
			if (ft.IsValueType || v is string)
				return v;
			object c = Activator.CreateInstance(v.GetType(), true);
			_nest++;
			try { CopyFields(v, c, map); }
			finally { _nest--; }
			return c;
		}

		static readonly MethodInfo _memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object CloneObject(object o) => _memberwise.Invoke(o, null);
	}
}
