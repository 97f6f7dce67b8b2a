/*
 * A coroutine advances these wait objects one MoveNext per frame, and a subclass writes only
 * KeepWaiting. MoveNext wraps that call in the state machine, and Stop, Pause and Resume change
 * the state from outside. Every change goes through SetState, so StateChanged listeners see each
 * one.
 */
using System;
using System.Collections;

namespace MideRel.Coroutines.Yields
{
	/// <summary>
	/// A yield that a coroutine can wait on (it is an IEnumerator: each MoveNext is one frame and it
	/// ends when KeepWaiting turns false), with a state reported through StateChanged.
	/// </summary>
	public abstract class JBYieldInstruction : IEnumerator
	{
		public enum YieldStateType
		{
			NotStarted,
			Running,
			Paused,
			Finished,
			Stopped,
			CaughtException
		}

		public event Action<JBYieldInstruction, YieldStateType> StateChanged;

		public YieldStateType State { get; private set; }

		public bool IsDone
		{
			get { return State == YieldStateType.Finished || State == YieldStateType.Stopped || State == YieldStateType.CaughtException; }
		}

		public virtual object Current
		{
			get { return null; }
		}

		protected abstract bool KeepWaiting();

		public virtual bool MoveNext()
		{
			if (IsDone)
			{
				return false;
			}
			// Running is set before KeepWaiting is first asked, so a wait that is over at once
			// still reports Running and then Finished.
			if (State == YieldStateType.NotStarted)
			{
				SetState(YieldStateType.Running);
			}
			// While paused, MoveNext returns true without calling KeepWaiting, so counters such as
			// WaitForFrameCount's do not advance.
			if (State == YieldStateType.Paused)
			{
				return true;
			}
			if (KeepWaiting())
			{
				return true;
			}
			// KeepWaiting may already have set a done state itself, as JellyCoroutine does with
			// CaughtException. This check keeps that state from being overwritten by Finished.
			if (!IsDone)
			{
				SetState(YieldStateType.Finished);
			}
			return false;
		}

		public void Stop()
		{
			if (!IsDone)
			{
				SetState(YieldStateType.Stopped);
			}
		}

		public void Pause()
		{
			if (State == YieldStateType.Running)
			{
				SetState(YieldStateType.Paused);
			}
		}

		public void Resume()
		{
			if (State == YieldStateType.Paused)
			{
				SetState(YieldStateType.Running);
			}
		}

		protected void SetState(YieldStateType state)
		{
			State = state;
			var stateChanged = StateChanged;
			if (stateChanged != null)
			{
				stateChanged(this, state);
			}
		}

		public void Reset()
		{
		}
	}
}
