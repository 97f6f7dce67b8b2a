/*
 * Base mediator that ties signal listeners to the mediator's lifetime. Each AddListener overload
 * fetches or receives a signal, subscribes the action, and queues a one-shot removal on the
 * private _onRemoveSignal. OnRemove fires that signal, so every subscription made through these
 * helpers is undone before the base mediator is removed. Signals are resolved from the injected
 * InjectionBinder.
 */
using System;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using strange.framework.api;

namespace BoardKings.Utils.StrangeIOC
{
    public abstract class BaseMediator<T> : Mediator where T : View
    {
        private readonly Signal _onRemoveSignal = new Signal();

        [Inject] public T MediatedView { get; private set; }
        [Inject] public IInjectionBinder InjectionBinder { get; set; }

        /// <summary>
        /// Dispatch must come before RemoveAllListeners, or the queued removals would be dropped
        /// without running.
        /// </summary>
        public override void OnRemove()
        {
            _onRemoveSignal.Dispatch();
            _onRemoveSignal.RemoveAllListeners();
            base.OnRemove();
        }

        protected void AddListener<TSignal>(Action action) where TSignal : Signal
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            // Each call adds a distinct lambda, so repeated registrations each get their own
            // removal.
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener<TSignal, TParam>(Action<TParam> action) where TSignal : Signal<TParam>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        /// <summary>
        /// Lets subclasses queue removal for a subscription they made themselves.
        /// </summary>
        protected void ScheduleRemoval<T0>(Signal<T0> signal, Action<T0> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener<TSignal, TParam1, TParam2>(Action<TParam1, TParam2> action) where TSignal : Signal<TParam1, TParam2>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        protected void ScheduleRemoval<T0, U>(Signal<T0, U> signal, Action<T0, U> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener<TSignal, TParam1, TParam2, TParam3>(Action<TParam1, TParam2, TParam3> action) where TSignal : Signal<TParam1, TParam2, TParam3>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        protected void ScheduleRemoval<T0, U, W>(Signal<T0, U, W> signal, Action<T0, U, W> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener(Type signalType, Action action)
        {
            AddListener(GetSignal(signalType), action);
        }

        protected void AddListener(BaseSignal signal, Action action)
        {
            // The wrapper ignores the dispatched arguments. The same wrapper instance is captured
            // for removal, since a new lambda would not match the subscribed one.
            Action<IBaseSignal, object[]> callback = (baseSignal, objects) => action();
            signal.AddListener(callback);
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(callback));
        }

        protected void AddListener<T0>(Signal<T0> signal, Action<T0> action)
        {
            signal.AddListener(action);
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected T0 GetSignal<T0>() where T0 : ISignal
        {
            return InjectionBinder.GetInstance<T0>();
        }

        protected BaseSignal GetSignal(Type type)
        {
            // Uses 'as', so an instance that is not a BaseSignal yields null, and
            // AddListener(Type, Action) then throws a NullReferenceException when subscribing on
            // it.
            return InjectionBinder.GetInstance(type) as BaseSignal;
        }
    }
}
