/*
 * Signal carrying a TournamentCampaignViewType, asking for tournament campaign UI to close.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial.Tournament.Signals
{
    public class RequestCloseTournamentCampaignUISignal : Signal<TournamentCampaignViewType>
    {
    }
}
