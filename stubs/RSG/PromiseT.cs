// Stand-in for RSG promises (RSG): a promise of a value; settles once, handlers run in order
// (at once when already settled), a rejection passes through Then to the next Catch, and a handler
// that throws rejects the promise it returns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    /// <summary>
    /// Unlike RSG's Promise&lt;T&gt;, this class has no Done, Progress or WithName members, so
    /// chains here can end only with Then, Catch or Finally.
    /// </summary>
    public class Promise<T> : IPromise<T>, IPendingPromise<T>
    {
        internal readonly Settlement _settlement = new Settlement();
        T _value;

        public PromiseState CurState { get { return _settlement.State; } }

        public Promise()
        {
        }

        public Promise(Action<Action<T>, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception ex) { Reject(ex); }
        }

        public void Resolve(T value)
        {
            if (CurState == PromiseState.Pending) _value = value;
            _settlement.Settle(PromiseState.Resolved, null);
        }

        public void Reject(Exception ex) { _settlement.Settle(PromiseState.Rejected, ex); }

        // The returned promise resolves with the same value once the handler has run.
        public IPromise<T> Then(Action<T> onResolved)
        {
            var result = new Promise<T>();
            _settlement.Listen(() =>
            {
                try { onResolved(_value); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve(_value);
            }, result.Reject);
            return result;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var result = new Promise();
            _settlement.Listen(() => Settlement.Run(() => onResolved(_value), result), result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            _settlement.Listen(() => Settlement.Run(() => onResolved(_value), result), result.Reject);
            return result;
        }

        // Resolves with the handler's result.
        public IPromise<U> Then<U>(Func<T, U> transform)
        {
            return Then(value => Promise<U>.Resolved(transform(value)));
        }

        // On rejection the handler runs and the returned promise resolves with the type's default.
        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<T>();
            _settlement.Listen(() => result.Resolve(_value), ex =>
            {
                try { onRejected(ex); }
                catch (Exception thrown) { result.Reject(thrown); return; }
                result.Resolve(default(T));
            });
            return result;
        }

        public IPromise Then(Action onResolved)
        {
            return Then(() => { onResolved(); return (IPromise)null; });
        }

        public IPromise Then(Func<IPromise> onResolved) { return _settlement.Then(onResolved); }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved) { return _settlement.Then(onResolved); }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => Promise.All(chain()));
        }

        IPromise IPromise.Catch(Action<Exception> onRejected) { return Catch(onRejected); }

        public IPromise Finally(Action onComplete) { return _settlement.Finally(onComplete); }

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var promise = new Promise<T>();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
        {
            return All((IEnumerable<IPromise<T>>)promises);
        }

        // Resolves with every value, in the order given, once all have resolved; the first rejection rejects it.
        public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises)
        {
            var list = promises.ToList();
            var values = new T[list.Count];
            var result = new Promise<IEnumerable<T>>();
            int remaining = list.Count;
            if (remaining == 0) result.Resolve(values);
            for (int i = 0; i < list.Count; i++)
            {
                int index = i;
                list[i].Then(value =>
                {
                    values[index] = value;
                    if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(values);
                }).Catch(ex =>
                {
                    if (result.CurState == PromiseState.Pending) result.Reject(ex);
                });
            }
            return result;
        }

        // Settles as the first of the promises settles.
        public static IPromise<T> Race(params IPromise<T>[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("At least 1 input promise must be provided for Race");
            var result = new Promise<T>();
            foreach (var p in promises)
            {
                p.Then(value => { if (result.CurState == PromiseState.Pending) result.Resolve(value); })
                 .Catch(ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }
    }
}
