/*
 * Signal carrying the TournamentSubViewType of a tournament sub-view that has been shown.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial.Tournament.Signals
{
    public class TournamentSubViewShownSignal : Signal<TournamentSubViewType>
    {
    }
}
