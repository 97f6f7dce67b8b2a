/*
 * Tracks the bunny population and the resources tied to it. InitNumberOfBunnies seeds the count,
 * and BunniesAmountChanged is an int signal. SetCollectiblePool stores a full pool with the last
 * claim; OnResourcesClaimed, ResetResourcesClaimed and NotifyResourcesClaimedSuccesfully work on
 * the claimed total. EventStarted, AviodEventStarted and AviodEventEnded each have a signal with
 * the same arguments, and StartPartyMode pairs with EndPartyMode, which returns a party result.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;
using BoardKings.Population.ObnoNo;
using UnityEngine;
using BoardKings.LoginSettings;
using BoardKings.Player;

namespace BoardKings.Population
{
    public interface IPopulationService
    {
        byte NumberOfBunnies { get; set; }

        /// <summary>
        /// Nullable, so there may be no next bunny score.
        /// </summary>
        int? NextBunnyScore { get; set; }

        BKResource ServerSyncedCollectiblePool { get; }

        void SetCollectiblePool(BKResource fullPool, BKResource lastResourcesClaimed);

        BKResource ResourcesClaimed { get; }

        CollectBunniesResourcesType CurrentResourcesType { get; }

        Signal<int> BunniesAmountChanged { get; }

        Signal<BKResource> NewResourcesAdded { get; }

        /// <summary>
        /// The nullable Vector3 lets an event carry no world position.
        /// </summary>
        Signal<PopulationEventType, Vector3?> EventStartedSignal { get; }

        Signal<PopulationAvoidType, Transform> AviodEventStartedSignal { get; }

        Signal<PopulationAvoidType, Transform> AviodEventEndedSignal { get; }

        void EventStarted(PopulationEventType populationEventType, Vector3? worldPosition);

        void AviodEventStarted(PopulationAvoidType populationAvoidType, Transform transform);

        void AviodEventEnded (PopulationAvoidType populationAvoidType, Transform transform);

        void InitNumberOfBunnies(byte numberOfBunnies);

        void OnResourcesClaimed(BKResource resourceClaimed);

        void ResetResourcesClaimed();

        void NotifyResourcesClaimedSuccesfully();

        BunniesVisualSettings BunniesVisualSettings { get; set;}
        
        float TimeSinceLastClaim();

        void StartPartyMode();
      
        PartyResourcesResult EndPartyMode();
    }
}
