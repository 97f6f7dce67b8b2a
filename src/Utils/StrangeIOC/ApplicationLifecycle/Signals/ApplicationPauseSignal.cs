/*
 * Carries Unity's pause flag, forwarded unchanged from OnApplicationPause.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ApplicationPauseSignal : Signal<bool>
    {
    }
}
