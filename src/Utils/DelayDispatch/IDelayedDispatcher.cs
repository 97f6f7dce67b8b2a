using System;
using RSG;

namespace BoardKings.Utils.DelayDispatch
{
    /// <summary>
    /// Runs actions later; Dispatch and DelayDispatch return a token for Cancel.
    /// </summary>
    public interface IDelayedDispatcher
    {
        string Dispatch(Action targetAction, float delaySeconds);
        void Cancel(string token);
        IPromise DelayedPromise(float delaySeconds);
        IPromise<T> DelayedPromise<T>(float delaySeconds, T value);
        IPromise TimeoutPromise(IPromise promise, float timeoutDuration);
        IPromise<T> TimeoutPromise<T>(IPromise<T> promise, float timeoutDuration, T timeoutValue);
        string DelayDispatch(Action targetAction);
    }
}
