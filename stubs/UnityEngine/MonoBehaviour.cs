// Stands in for the Unity engine: MonoBehaviour, coroutines, yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _onEnabled, _started;
		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object r = Messages.Invoke(this, methodName, value, out bool found);
			if (!found)
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r is IEnumerator e ? StartCoroutine(e, methodName) : null;
		}
		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _e = routine, _owner = this, _method = methodName };
			EngineLoop._coroutines.Add(c);
			EngineLoop.Advance(c);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) => EngineLoop.Stop(c => c._owner == this && c._e == routine);
		public void StopCoroutine(Coroutine routine) => EngineLoop.Stop(c => c._owner == this && c == routine);
		public void StopCoroutine(string methodName) => EngineLoop.Stop(c => c._owner == this && c._method == methodName);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator _e;
		internal MonoBehaviour _owner;
		internal string _method;
		internal object _wait;
		internal double _until;
		internal int _frame;
		internal bool _done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _s;
		public WaitForSeconds(float seconds) { _s = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Starts true in this stub, so waiting on one never blocks; in Unity, isDone stays false
		/// until the operation finishes.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.Internal
{
	[AttributeUsage(AttributeTargets.Parameter)] public sealed class DefaultValueAttribute : Attribute { public DefaultValueAttribute(string value) { } }
}
