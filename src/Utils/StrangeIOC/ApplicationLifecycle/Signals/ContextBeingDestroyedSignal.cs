/*
 * Payload-free signal dispatched from the lifecycle notifier's OnDestroy, after base teardown.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ContextBeingDestroyedSignal : Signal
    {
    }
}
