// Stand-in for StrangeIoC (strange.extensions.signal): a dispatch calls the typed listeners in the order added (one-shot ones once), then the untyped base listeners.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{
	public interface IBaseSignal
	{
		void Dispatch(object[] args);
		void AddListener(Action<IBaseSignal, object[]> callback);
		void AddOnce(Action<IBaseSignal, object[]> callback);
		void RemoveListener(Action<IBaseSignal, object[]> callback);
		List<Type> GetTypes();
	}

	public interface ISignal : IBaseSignal
	{
	}
}

namespace strange.extensions.signal.impl
{
	using strange.extensions.signal.api;

	// Listener list in registration order; a dispatch runs over a snapshot and drops the one-shot entries first.
	internal sealed class Listeners<D> where D : Delegate
	{
		private readonly List<D> _all = new List<D>();
		private readonly List<bool> _once = new List<bool>();

		/// <summary>
		/// Adding the same delegate twice stores it twice, so it runs twice per dispatch;
		/// StrangeIoC's signals skip a listener that is already added.
		/// </summary>
		public void Add(D d, bool once) { if (d == null) return; _all.Add(d); _once.Add(once); }

		public void Remove(D d)
		{
			int i = _all.LastIndexOf(d);
			if (i >= 0) { _all.RemoveAt(i); _once.RemoveAt(i); }
		}

		public void Clear() { _all.Clear(); _once.Clear(); }

		/// <summary>
		/// Regular and one-shot listeners run together in the order added, while StrangeIoC runs
		/// every regular listener first and the one-shot ones after them.
		/// </summary>
		public D[] Take()
		{
			var snapshot = _all.ToArray();
			for (int i = _all.Count - 1; i >= 0; i--)
				if (_once[i]) { _all.RemoveAt(i); _once.RemoveAt(i); }
			return snapshot;
		}
	}

	public class BaseSignal : IBaseSignal
	{
		private readonly Listeners<Action<IBaseSignal, object[]>> _base = new Listeners<Action<IBaseSignal, object[]>>();

		public void Dispatch(object[] args)
		{
			foreach (var l in _base.Take()) l(this, args);
		}

		public void AddListener(Action<IBaseSignal, object[]> callback) { _base.Add(callback, false); }
		public void AddOnce(Action<IBaseSignal, object[]> callback) { _base.Add(callback, true); }
		public void RemoveListener(Action<IBaseSignal, object[]> callback) { _base.Remove(callback); }
		public virtual void RemoveAllListeners() { _base.Clear(); }

		public List<Type> GetTypes()
		{
			for (var t = GetType(); t != null; t = t.BaseType)
				if (t.IsGenericType && t.Namespace == typeof(BaseSignal).Namespace && t.Name.StartsWith("Signal`"))
					return new List<Type>(t.GetGenericArguments());
			return new List<Type>();
		}
	}

	public class Signal : BaseSignal, ISignal
	{
		private readonly Listeners<Action> _l = new Listeners<Action>();
		public void AddListener(Action callback) { _l.Add(callback, false); }
		public void AddOnce(Action callback) { _l.Add(callback, true); }
		public void RemoveListener(Action callback) { _l.Remove(callback); }
		public override void RemoveAllListeners() { _l.Clear(); base.RemoveAllListeners(); }
		public void Dispatch()
		{
			foreach (var l in _l.Take()) l();
			Dispatch(new object[0]);
		}
	}

	public class Signal<T> : BaseSignal, ISignal
	{
		private readonly Listeners<Action<T>> _l = new Listeners<Action<T>>();
		public void AddListener(Action<T> callback) { _l.Add(callback, false); }
		public void AddOnce(Action<T> callback) { _l.Add(callback, true); }
		public void RemoveListener(Action<T> callback) { _l.Remove(callback); }
		public override void RemoveAllListeners() { _l.Clear(); base.RemoveAllListeners(); }
		public void Dispatch(T a)
		{
			foreach (var l in _l.Take()) l(a);
			Dispatch(new object[] { a });
		}
	}

	public class Signal<T, U> : BaseSignal, ISignal
	{
		private readonly Listeners<Action<T, U>> _l = new Listeners<Action<T, U>>();
		public void AddListener(Action<T, U> callback) { _l.Add(callback, false); }
		public void AddOnce(Action<T, U> callback) { _l.Add(callback, true); }
		public void RemoveListener(Action<T, U> callback) { _l.Remove(callback); }
		public override void RemoveAllListeners() { _l.Clear(); base.RemoveAllListeners(); }
		public void Dispatch(T a, U b)
		{
			foreach (var l in _l.Take()) l(a, b);
			Dispatch(new object[] { a, b });
		}
	}

	public class Signal<T, U, V> : BaseSignal, ISignal
	{
		private readonly Listeners<Action<T, U, V>> _l = new Listeners<Action<T, U, V>>();
		public void AddListener(Action<T, U, V> callback) { _l.Add(callback, false); }
		public void AddOnce(Action<T, U, V> callback) { _l.Add(callback, true); }
		public void RemoveListener(Action<T, U, V> callback) { _l.Remove(callback); }
		public override void RemoveAllListeners() { _l.Clear(); base.RemoveAllListeners(); }
		public void Dispatch(T a, U b, V c)
		{
			foreach (var l in _l.Take()) l(a, b, c);
			Dispatch(new object[] { a, b, c });
		}
	}

	public class Signal<T, U, V, W> : BaseSignal, ISignal
	{
		private readonly Listeners<Action<T, U, V, W>> _l = new Listeners<Action<T, U, V, W>>();
		public void AddListener(Action<T, U, V, W> callback) { _l.Add(callback, false); }
		public void AddOnce(Action<T, U, V, W> callback) { _l.Add(callback, true); }
		public void RemoveListener(Action<T, U, V, W> callback) { _l.Remove(callback); }
		public override void RemoveAllListeners() { _l.Clear(); base.RemoveAllListeners(); }
		public void Dispatch(T a, U b, V c, W d)
		{
			foreach (var l in _l.Take()) l(a, b, c, d);
			Dispatch(new object[] { a, b, c, d });
		}
	}
}
