/*
 * Engagement is held by string tokens: RetainEngagement returns a token that ReleaseEngagement
 * takes back, and PlayerNoLongerEngagedSignal notifies listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IPlayerEngagementService
    {
        string RetainEngagement();
        void ReleaseEngagement(string token);

        bool IsPlayerEngaged { get; }
        bool IsProcessingQuest { get; set; }
        bool CanClickBuildings { get; }

        Signal PlayerNoLongerEngagedSignal { get; }
    }
}
