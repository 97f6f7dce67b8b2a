/*
 * Makes PoliceManagerMediator redraw every police car from the board model's tile flags.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class RefreshPoliceCarsSignal : Signal
    {
    }
}
