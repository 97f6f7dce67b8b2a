/*
 * A signal with no arguments that the prize collect mediator dispatches each time its page is
 * enabled.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial.Tournament.Signals
{
    public class TournamentPrizeCollectOpenedSignal : Signal { }
}
