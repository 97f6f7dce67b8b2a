// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke), yield instructions, Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _onEnabled, _started, _startQueued;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			var r = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
			return r == null ? null : EngineHost.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c._method == methodName);
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _method;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done, _endOfFrame;
		internal float _resumeAt = float.NegativeInfinity;
		internal object _waitOn;
		internal int _lastStep = -1;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	// Waits in real time, whatever the time scale.
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.unscaledTime + time; }
		public override bool keepWaiting => Time.unscaledTime < _until;
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>
	/// Only tracks isDone here, and the completion callback has no public way to be set; Unity's
	/// AsyncOperation also offers a completed event and a progress value.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> _completed;
		public bool isDone { get; private set; }
		internal void Complete()
		{
			if (isDone) return;
			isDone = true;
			try { _completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
		}
	}
}
