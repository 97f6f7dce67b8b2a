/*
 * Gives trial prize popups three shared steps. GetPrizeByPosition sums a tier's key, energy and
 * premium gifts into one BKResource. SpawnMultiplePrizeFX plays one staggered effect per resource
 * in that prize and returns a timed promise. ReportPrizeCollect sends the tournament claim event
 * for the local player's leaderboard position. Subclasses supply the view, whose back entry is
 * removed in OnRemove before the base removal.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Challenge.Data;
using BoardKings.Economy;
using BoardKings.GUI.Challenge;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Trial
{
    /// <summary>
    /// Base mediator of the end-of-trial popup: turns a prize tier into a prize, plays the prize
    /// effects and reports the claim.
    /// </summary>
    public abstract class BaseTrialPrizeCollectMediator : Mediator
    {
        /// <summary>
        /// Seconds between the effects of two resources, and how long the last one plays.
        /// </summary>
        private const float PRIZE_FX_INTERVAL = 0.5f;
        private const float PRIZE_FX_DURATION = 1.5f;

        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        public abstract BaseTrialPrizeCollectView PrizeCollectMediatedView { get; }

        public override void OnRemove()
        {
            // Removing the back entry before base.OnRemove leaves the back manager with no entry
            // for this view once the mediator is gone.
            BackManager.UnregisterBack(PrizeCollectMediatedView);
            base.OnRemove();
        }

        /// <summary>
        /// Null for a missing tier or a tier with no gifts. A theme gift makes a prize but its id
        /// is only known to the trial service.
        /// </summary>
        protected TrialPrize GetPrizeByPosition(LeaderboardPositionPrize<GiftingValuablesType> prizeTier)
        {
            if (prizeTier == null || prizeTier.GiftValuablesAmount.IsNullOrEmpty())
            {
                return null;
            }

            // Gifts of the same kind add up; for example, Keys gifts of 10 and 5 give 15 keys.
            // Energy and premium go through their safe setters, and any other gift type adds
            // nothing here.
            var resource = new BKResource();
            foreach (var gift in prizeTier.GiftValuablesAmount)
            {
                switch (gift.Valuable)
                {
                    case GiftingValuablesType.Keys:
                        resource.Keys += (long)gift.Amount;
                        break;
                    case GiftingValuablesType.Energy:
                        resource.SetLongEnergySafe(resource.Energy + (long)gift.Amount);
                        break;
                    case GiftingValuablesType.Premium:
                        resource.SetLongPremiumSafe(resource.PremiumCurrency + (long)gift.Amount);
                        break;
                }
            }
            return new TrialPrize(resource, null);
        }

        /// <summary>
        /// Shows one resource effect per prize resource, half a second apart; resolves once the
        /// last has played.
        /// </summary>
        protected IPromise SpawnMultiplePrizeFX(TrialPrize prize)
        {
            var template = new ResourceIndicationContext
            {
                WorldPosition = PrizeCollectMediatedView.transform.position,
                ShowParticles = true
            };
            // FromBKResource builds the contexts from the prize resource and this template. The
            // template places the effects at the view's position with particles on.
            List<ResourceIndicationContext> contexts = ResourceIndicationContext.FromBKResource(prize.Resource, template);
            for (int i = 0; i < contexts.Count; i++)
            {
                // Starts are staggered, so three contexts get delays of 0, 0.5 and 1.0 seconds.
                contexts[i].Delay = i * PRIZE_FX_INTERVAL;
                ResourcesIndicationService.IndicateResources(contexts[i]);
            }
            // Waits count × 0.5 + 1.5 seconds. Three effects give 3.0 seconds, and a prize with no
            // resources resolves after 1.5.
            return DelayedDispatcher.DelayedPromise(contexts.Count * PRIZE_FX_INTERVAL + PRIZE_FX_DURATION);
        }

        protected void ReportPrizeCollect(IPlayerTrialService trialService, TrialTypes trialType)
        {
            LeaderboardPlayer player = trialService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
            // No claim event is sent when the local player is not found on the trial leaderboard.
            if (player == null)
            {
                return;
            }

            var prizeTypeAmount = new Dictionary<GiftingValuablesType, long>();
            // The tier is looked up only when the service has prizes. With none, the event carries
            // an empty amount map and a null tier name.
            var prizeTier = trialService.Prizes.IsNullOrEmpty() ? null : trialService.GetPrizeByPosition(player.Position);
            if (prizeTier != null && prizeTier.GiftValuablesAmount != null)
            {
                foreach (var gift in prizeTier.GiftValuablesAmount)
                {
                    // TryGetValue leaves amount at 0 for a type not yet seen, so gifts of one type
                    // are summed; for example, Premium 20 and then Premium 30 give 50.
                    long amount;
                    prizeTypeAmount.TryGetValue(gift.Valuable, out amount);
                    prizeTypeAmount[gift.Valuable] = amount + (long)gift.Amount;
                }
            }

            // The tournament score is cast to int for the event. The tier name and leaderboard id
            // are set as properties after construction.
            var analyticsEvent = new BKAnalyticsEventTournamentClaim(player.Position, (int)player.TournamentScore,
                prizeTypeAmount, trialService.TrialId, trialType)
            {
                PreviousTournamentTier = prizeTier != null ? prizeTier.Name : null,
                PreviousTournamentLeaderBoardID = trialService.LeaderboardId
            };
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }
    }
}
