// Stand-in for StrangeIoC (strange.extensions.promise): one-shot promises; listeners added after settling are called at once.
using System;
using System.Collections.Generic;

namespace strange.extensions.promise.api
{
	using strange.extensions.promise.impl;

	public interface IBasePromise
	{
		BasePromise.PromiseState State { get; }
		void ReportFail(Exception ex);
		void ReportProgress(float progress);
	}

	public interface IPromise : IBasePromise
	{
		IPromise Then(Action action);
		IPromise Fail(Action<Exception> action);
		IPromise Progress(Action<float> action);
		IPromise Finally(Action action);
		void Dispatch();
	}

	public interface IPromise<T> : IBasePromise
	{
		IPromise<T> Then(Action<T> action);
		IPromise<T> Fail(Action<Exception> action);
		IPromise<T> Progress(Action<float> action);
		IPromise<T> Finally(Action action);
		void Dispatch(T value);
	}
}

namespace strange.extensions.promise.impl
{
	using strange.extensions.promise.api;

	public abstract class BasePromise : IBasePromise
	{
		public enum PromiseState { Pending, Resolved, Failed }

		private List<Action<Exception>> _fail = new List<Action<Exception>>();
		private List<Action<float>> _progress = new List<Action<float>>();
		private List<Action> _finally = new List<Action>();
		protected Exception exception;

		public PromiseState State { get; private set; }

		protected void AddFail(Action<Exception> a)
		{
			if (State == PromiseState.Failed) a(exception);
			else if (State == PromiseState.Pending) _fail.Add(a);
		}

		protected void AddProgress(Action<float> a) { if (State == PromiseState.Pending) _progress.Add(a); }

		protected void AddFinally(Action a)
		{
			if (State == PromiseState.Pending) _finally.Add(a);
			else a();
		}

		public void ReportFail(Exception ex)
		{
			if (State != PromiseState.Pending) return;
			exception = ex;
			State = PromiseState.Failed;
			foreach (var a in _fail.ToArray()) a(ex);
			Settled();
		}

		public void ReportProgress(float progress)
		{
			if (State != PromiseState.Pending) return;
			foreach (var a in _progress.ToArray()) a(progress);
		}

		// Marks the promise resolved; the caller then calls its Then listeners.
		protected bool Resolve()
		{
			if (State != PromiseState.Pending) return false;
			State = PromiseState.Resolved;
			return true;
		}

		protected void Settled()
		{
			var fin = _finally;
			_fail.Clear(); _progress.Clear(); _finally = new List<Action>();
			foreach (var a in fin) a();
			ClearListeners();
		}

		protected abstract void ClearListeners();
	}

	public class Promise : BasePromise, IPromise
	{
		private List<Action> _then = new List<Action>();

		public IPromise Then(Action action)
		{
			if (State == PromiseState.Resolved) action();
			else if (State == PromiseState.Pending) _then.Add(action);
			return this;
		}

		public IPromise Fail(Action<Exception> action) { AddFail(action); return this; }
		public IPromise Progress(Action<float> action) { AddProgress(action); return this; }
		public IPromise Finally(Action action) { AddFinally(action); return this; }

		public void Dispatch()
		{
			if (!Resolve()) return;
			foreach (var a in _then.ToArray()) a();
			Settled();
		}

		protected override void ClearListeners() { _then.Clear(); }
	}

	public class Promise<T> : BasePromise, IPromise<T>
	{
		private List<Action<T>> _then = new List<Action<T>>();
		private T _value;

		public IPromise<T> Then(Action<T> action)
		{
			if (State == PromiseState.Resolved) action(_value);
			else if (State == PromiseState.Pending) _then.Add(action);
			return this;
		}

		public IPromise<T> Fail(Action<Exception> action) { AddFail(action); return this; }
		public IPromise<T> Progress(Action<float> action) { AddProgress(action); return this; }
		public IPromise<T> Finally(Action action) { AddFinally(action); return this; }

		public void Dispatch(T value)
		{
			if (!Resolve()) return;
			_value = value;
			foreach (var a in _then.ToArray()) a(value);
			Settled();
		}

		protected override void ClearListeners() { _then.Clear(); }
	}
}
