// Stand-in for RSG promises (RSG): the promise interfaces and states that the game names. A promise of a value is
// also a promise (the game passes one where the other is asked for).
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<T> Then<T>(Func<IPromise<T>> onResolved);
        IPromise ThenAll(Func<IEnumerable<IPromise>> chain);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
    }

    public interface IPromise<T> : IPromise
    {
        IPromise<T> Then(Action<T> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        IPromise<U> Then<U>(Func<T, U> transform);
        new IPromise<T> Catch(Action<Exception> onRejected);
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public interface IPendingPromise<T>
    {
        void Resolve(T value);
        void Reject(Exception ex);
    }

    // Holds a promise's state and the handlers waiting for it to settle, and the chaining that needs no value.
    internal sealed class Settlement
    {
        public PromiseState State;
        public Exception Error;
        List<Action> _onResolved = new List<Action>();
        List<Action<Exception>> _onRejected = new List<Action<Exception>>();

        public void Listen(Action onResolved, Action<Exception> onRejected)
        {
            if (State == PromiseState.Pending)
            {
                _onResolved.Add(onResolved);
                _onRejected.Add(onRejected);
            }
            else if (State == PromiseState.Resolved) onResolved();
            else onRejected(Error);
        }

        public void Settle(PromiseState state, Exception error)
        {
            if (State != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to settle a promise that is already " + State);
            State = state;
            Error = error;
            var resolved = _onResolved;
            var rejected = _onRejected;
            _onResolved = null;
            _onRejected = null;
            if (state == PromiseState.Resolved) foreach (var h in resolved) h();
            else foreach (var h in rejected) h(error);
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            Listen(() => Run(onResolved, result), result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            Listen(() => Run(onResolved, result), result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            Listen(result.Resolve, ex => Run(() => { onRejected(ex); return null; }, result));
            return result;
        }

        // The action runs either way; the returned promise then settles as this one did.
        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            Listen(() => Run(() => { onComplete?.Invoke(); return null; }, result),
                ex => Run(() => { onComplete?.Invoke(); return Promise.Rejected(ex); }, result));
            return result;
        }

        // Runs a handler for a derived promise: its result (a promise or nothing) settles 'into', a throw rejects it.
        public static void Run(Func<IPromise> step, Promise into)
        {
            IPromise next;
            try { next = step(); }
            catch (Exception ex) { into.Reject(ex); return; }
            if (next == null) into.Resolve();
            else next.Then(into.Resolve).Catch(into.Reject);
        }

        public static void Run<U>(Func<IPromise<U>> step, Promise<U> into)
        {
            IPromise<U> next;
            try { next = step(); }
            catch (Exception ex) { into.Reject(ex); return; }
            if (next == null) into.Reject(new NullReferenceException("A promise handler returned no promise"));
            else next.Then(into.Resolve).Catch(into.Reject);
        }
    }
}
