/*
 * Carries the focus flag: true on gaining focus, false on losing it.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ApplicationFocusSignal : Signal<bool>
    {
    }
}
