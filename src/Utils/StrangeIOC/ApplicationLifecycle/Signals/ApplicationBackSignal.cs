/*
 * Payload-free signal dispatched each frame the Escape key goes down.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ApplicationBackSignal : Signal
    {
    }
}
