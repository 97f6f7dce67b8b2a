using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;

namespace BoardKings.Utils.StrangeIoc
{
    public static class SignalUtils
    {
        /// <summary>
        /// Calls OnFirst once, on the first dispatch of any of the signals; later dispatches do
        /// nothing. With an empty sequence it is never called.
        /// </summary>
        public static void OnFirstOnce(IEnumerable<BaseSignal> signals, Action OnFirst)
        {
            bool calledOnce = false;
            // when ANY signal triggers, call the provided callback
            Action<IBaseSignal, object[]> callbackIfNeeded = delegate(IBaseSignal unused, object[] unused2) {
                // - if we havent already called it (ensure no repeats)
                if (!calledOnce)
                {
                    calledOnce = true;
                    OnFirst();
                    // Drops the callback reference, because listeners on the signals that have not
                    // fired stay subscribed.
                    OnFirst = null;
                }
            };

            // loop through all provided signals
            foreach (BaseSignal s in signals)
            {
                // subscribe to every signal with a callback
                // AddOnce removes them from subscription automatically so we don't unsubscribe manually
                s.AddOnce(callbackIfNeeded);
            }
        }
    }
}
