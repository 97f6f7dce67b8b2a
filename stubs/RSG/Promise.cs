// Stand-in for RSG promises (RSG): a promise with no value; settles once, handlers run in order
// (at once when already settled), a rejection passes through Then to the next Catch, and a handler
// that throws rejects the promise it returns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public class Promise : IPromise, IPendingPromise
    {
        internal readonly Settlement _settlement = new Settlement();

        public PromiseState CurState { get { return _settlement.State; } }

        public Promise()
        {
        }

        public Promise(Action<Action, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception ex) { Reject(ex); }
        }

        public void Resolve() { _settlement.Settle(PromiseState.Resolved, null); }

        public void Reject(Exception ex) { _settlement.Settle(PromiseState.Rejected, ex); }

        public IPromise Then(Action onResolved)
        {
            return Then(() => { onResolved(); return (IPromise)null; });
        }

        public IPromise Then(Func<IPromise> onResolved) { return _settlement.Then(onResolved); }

        public IPromise<T> Then<T>(Func<IPromise<T>> onResolved) { return _settlement.Then(onResolved); }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => All(chain()));
        }

        public IPromise Catch(Action<Exception> onRejected) { return _settlement.Catch(onRejected); }

        public IPromise Finally(Action onComplete) { return _settlement.Finally(onComplete); }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>)promises);
        }

        // Resolves when every promise has resolved; the first rejection rejects it.
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            int remaining = list.Count;
            if (remaining == 0) result.Resolve();
            foreach (var p in list)
            {
                p.Then(() =>
                {
                    if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve();
                }).Catch(ex =>
                {
                    if (result.CurState == PromiseState.Pending) result.Reject(ex);
                });
            }
            return result;
        }

        // Settles as the first of the promises settles.
        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("At least 1 input promise must be provided for Race");
            var result = new Promise();
            foreach (var p in promises)
            {
                p.Then(() => { if (result.CurState == PromiseState.Pending) result.Resolve(); })
                 .Catch(ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }

        // Runs each step after the previous one's promise resolves.
        public static IPromise Sequence(params Func<IPromise>[] steps)
        {
            IPromise chain = Resolved();
            foreach (var step in steps)
                chain = chain.Then(step);
            return chain;
        }
    }
}
