/*
 * Payload-free signal dispatched on quit, after smart preload data is handled.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ApplicationQuitSignal : Signal
    {
    }
}
