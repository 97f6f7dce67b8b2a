/*
 * Initializes the building provider's pre-login state and the avatar provider synchronously. An
 * analytics event is reported before this work, and full loading progress for this command after
 * it.
 */
using BoardKings.Analytics.Events.Preloading;
using strange.extensions.promise.api;
using BoardKings.Building;
using BoardKings.Avatars;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeResourceProvidersCommand : BaseStartupCommand
    {
        #region Constructor
        public InitializeResourceProvidersCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        protected override void InternalExecute(bool forceFail)
        {
            // When forced to fail, the command retains itself and returns without initializing
            // providers, reporting progress or releasing, so the step stays pending.
            if (forceFail == true)
            {
                Retain();
                return;
            }

            ReportPreloadingAnalyticsEvent(new BKAnalyticsEventInitAssetProviders());

            // Only the pre-login part of the building provider is initialized here.
            BuildingResourceProvider.InitializePreLogin();
            AvatarsResourceProvider.Initialize();

            LoadingService.ReportProgress<InitializeResourceProvidersCommand>(1);
        }

    }
}
