/*
 * Preloads the buildings predicted by the smart resource preloader, reporting the skip state and
 * preload count to analytics and full progress to the loading service. It starts the availability
 * wait but does not keep the command alive for it, so progress reaches 1 as soon as the request is
 * issued.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Building;
using BoardKings.Services;

namespace BoardKings.Game.StartupSequence.Commands {
    public class ResourcePredictPreloadCommand : BaseStartupCommand {
        private const float BUILDING_AVAILABILITY_WAIT_TIMEOUT = 15.0f;
        
        [Inject] public ISmartResourcePreloader SmartResourcePreloader { get; private set; }
        [Inject] public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject] public IBKLoadingService LoadingService { get; private set; }

        protected override void InternalExecute(bool forceFail) {
            if (forceFail) {
                // A forced failure retains the command with no matching Release and no progress
                // report here.
                Retain();
                return;
            }

            // Skip feature
            if (FeatureFlagsModel.SkipSmartPreload) {
                // SkipSmartPreload is among the flags PreLoginCommand writes; a skip reports a
                // null preload count.
                ReportToAnalytics(true);
                LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1f);
                return;
            }

            SmartResourceData smartData = SmartResourcePreloader.LoadSmartData();
            
            // Check that we have preload data to load. If not, finish without preloading.
            if (smartData == null || smartData.PreloadBuildings == null || smartData.PreloadBuildings.Count == 0) {
                // Missing prediction data counts as not skipped, with a preload count of 0.
                ReportToAnalytics(false, 0);
                LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1f);
                return;
            }

            List<BuildingData> preloadBuildings = smartData.PreloadBuildings;

            if (preloadBuildings != null && preloadBuildings.Count > 0) {
                ReportToAnalytics(false, preloadBuildings.Count);
                // A look-ahead of 0 waits on exactly the predicted buildings; the returned promise
                // is ignored.
                BuildingResourceProvider.WaitForBuildingImmediateAvailability(preloadBuildings, BUILDING_AVAILABILITY_WAIT_TIMEOUT, 0);
            }
            
            LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1f);
        }
        
        private void ReportToAnalytics(bool skip, int? preloadCount = null) {
            var analyticsEvent =  new BKAnalyticsEventSmartLoadAssets {
                IsSkipped = skip,
                PreloadCount = preloadCount
            };
            
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
