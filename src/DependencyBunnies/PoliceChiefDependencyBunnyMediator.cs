/*
 * Mediator for the police chief companion that adds a police condition to the base quest display.
 * Its quest shows only when the base conditions hold and the local player's refresh offer price is
 * zero or more. Quest visibility is recomputed whenever the police refresh offer settings change
 * signal fires.
 */
using BoardKings.Police;
using BoardKings.Police.Signals;

namespace BoardKings.DependencyBunnies
{
    public class PoliceChiefDependencyBunnyMediator : BaseDependencyBunnyMediator
    {
        #region Properties
        [Inject]
        public PoliceChiefDependencyBunnyView PoliceChiefDependencyBunnyView { get; private set; }

        [Inject]
        public PoliceRefreshOfferSettingsChangedSignal PoliceRefreshOfferSettingsChangedSignal { get; private set; }

        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }

        public override BaseDependencyBunnyView MediatedView => PoliceChiefDependencyBunnyView;

        #endregion

        #region Public Methods

        public override void OnRegister()
        {
            base.OnRegister();
            PoliceRefreshOfferSettingsChangedSignal.AddListener(OnPoliceRefreshOfferSettingsChanged);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            PoliceRefreshOfferSettingsChangedSignal.RemoveListener(OnPoliceRefreshOfferSettingsChanged);
        }

        protected override bool ShouldShowQuest()
        {
            // A negative price hides the quest: -1 hides it, 0 shows it if the base check passes.
            return base.ShouldShowQuest() && PoliceModel.PoliceRefreshOfferPrice >= 0;
        }

        #endregion

        #region Listeners
        private void OnPoliceRefreshOfferSettingsChanged()
        {
            SetQuestVisibilty();
        }
        #endregion
    }
}
