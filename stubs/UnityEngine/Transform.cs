// Stands in for the Unity engine: Transform, the node of the object hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _children = new List<Transform>();
		internal Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount => _children.Count;
		public Transform GetChild(int i) => _children[i];
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent))
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null)
				_parent._children.Remove(this);
			else
				EngineLoop._roots.Remove(this);
			_parent = p;
			if (p != null)
				p._children.Add(this);
			else if (!gameObject._asset)
				EngineLoop._roots.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.Refresh(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t._children)
					if (c.name == part) { next = c; break; }
				if ((t = next) == null)
					return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public Vector3 position
		{
			get => _parent != null ? _parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value;
		}
		public Quaternion rotation
		{
			get => _parent != null ? _parent.rotation * localRotation : localRotation;
			set => localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Scales are multiplied axis by axis with rotation ignored, so under a rotated parent with
		/// uneven scale this can differ from Unity, which derives the value from the full world
		/// matrix.
		/// </summary>
		public Vector3 lossyScale => _parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale;
		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, v);
			return _parent != null ? _parent.TransformPoint(p) : p;
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = (_parent != null ? _parent.InverseTransformPoint(w) : w) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
	}
}
