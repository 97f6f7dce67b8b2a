using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Coroutines.Yields;

namespace MideRel.Coroutines
{
	/// <summary>
	/// Runs a routine, stepping nested IEnumerators itself (JB yields included); engine yields
	/// (null, WaitForSeconds, ...) are handed on as Current. An exception ends it in the
	/// CaughtException state and raises CaughtException.
	/// </summary>
	public class JellyCoroutine : JBYieldInstruction
	{
		private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
		private object _current;

		private Action _caughtException;

		/// <summary>
		/// A handler added after the exception was caught is called at once.
		/// </summary>
		public event Action CaughtException
		{
			add
			{
				_caughtException += value;
				if (State == YieldStateType.CaughtException && value != null) value();
			}
			remove { _caughtException -= value; }
		}

		public JellyCoroutine(IEnumerator routine)
		{
			if (routine != null)
			{
				_routines.Push(routine);
			}
		}

		public Exception Exception { get; private set; }

		public override object Current
		{
			get { return _current; }
		}

		protected override bool KeepWaiting()
		{
			_current = null;
			try
			{
				while (_routines.Count > 0)
				{
					var routine = _routines.Peek();
					if (!routine.MoveNext())
					{
						_routines.Pop();
						continue;
					}

					var yielded = routine.Current;
					if (OnYielded(yielded))
					{
						_routines.Clear();
						return false;
					}
					var nested = yielded as IEnumerator;
					if (nested != null)
					{
						_routines.Push(nested);
						continue;
					}
					_current = yielded;
					return true;
				}
			}
			catch (Exception e)
			{
				Exception = e;
				_routines.Clear();
				UnityEngine.Debug.LogError(e.ToString());
				SetState(YieldStateType.CaughtException);
				var caughtException = _caughtException;
				if (caughtException != null)
				{
					caughtException();
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true to end the coroutine on this value.
		/// </summary>
		protected virtual bool OnYielded(object yielded)
		{
			return false;
		}
	}

	/// <summary>
	/// A coroutine with a result: it ends at the first value of type T that the routine (or a
	/// nested routine) yields, keeps it in Value and raises GotValue.
	/// </summary>
	public class JellyCoroutine<T> : JellyCoroutine
	{
		private Action<T> _gotValue;
		private bool _hasValue;

		/// <summary>
		/// A handler added after the value arrived (e.g. when the routine yields it on its first,
		/// immediate step) is called at once.
		/// </summary>
		public event Action<T> GotValue
		{
			add
			{
				_gotValue += value;
				if (_hasValue && value != null) value(Value);
			}
			remove { _gotValue -= value; }
		}

		public JellyCoroutine(IEnumerator routine) : base(routine)
		{
		}

		public T Value { get; private set; }

		protected override bool OnYielded(object yielded)
		{
			if (!(yielded is T))
			{
				return false;
			}
			Value = (T)yielded;
			_hasValue = true;
			var gotValue = _gotValue;
			if (gotValue != null)
			{
				gotValue(Value);
			}
			return true;
		}
	}
}
