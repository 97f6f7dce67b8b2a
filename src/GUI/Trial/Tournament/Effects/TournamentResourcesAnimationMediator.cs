/*
 * Puts the tournament's collectible prefab into the resources animation before the base
 * initialization runs.
 */
using BoardKings.Effects;
using BoardKings.Tournament;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Effects
{
    public class TournamentResourcesAnimationMediator : BasicResourcesAnimationMediator<TournamentResourcesAnimationView>
    {
        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        protected override void InternalInitialize()
        {
            // The override happens before base.InternalInitialize, so the base setup works with
            // the tournament's prefab.
            MediatedView.OverrideAnimatedPrefab(TournamentCampaignService.TrialVisualConfiguration.CollectiblePrefab);
            base.InternalInitialize();
        }
    }
}
