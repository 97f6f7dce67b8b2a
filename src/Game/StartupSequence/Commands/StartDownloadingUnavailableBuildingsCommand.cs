/*
 * Starts waiting for the board's unique buildings to become immediately available, reports start
 * and end to preloading analytics, then queues the remaining buildings for download. When
 * WaitForInitialBuildings is set, the command is retained and released only after the wait settles
 * either way, which holds the startup sequence until then; otherwise the command finishes while
 * the wait runs. Own boards use the configured look-ahead; remote boards use 0.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Logs;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Logs;
using RSG;

namespace BoardKings.Game.StartupSequence.Commands {
    public class StartDownloadingUnavailableBuildingsCommand : BaseStartupCommand {
        private const float BUILDING_AVAILABILITY_WAIT_TIMEOUT = 15.0f;
        private const int BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD = 0;
        private const string ERROR_LOADING_BUILDINGS = "Error while preloading buildings";
        
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        protected override void InternalExecute(bool forceFail) {
            if (FeatureFlagsModel.WaitForInitialBuildings) {
                // Retain happens before the promise handlers are attached, so a Release from a
                // handler that runs at once always follows it.
                Retain();
            }

            var uniqueBuildings = BoardModel.UniqueBuildingsData;
            int lookAhead = BoardModel.IsOwnBoard ? FeatureFlagsModel.InitialLookAhead : BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD;

            IPromise waitForBuildingsPromise = BuildingResourceProvider.WaitForBuildingImmediateAvailability(uniqueBuildings, BUILDING_AVAILABILITY_WAIT_TIMEOUT, lookAhead);
            ReportStartToPreloading(FeatureFlagsModel.WaitForInitialBuildings, uniqueBuildings.Count, lookAhead);
            
            if (forceFail) {
                // A forced failure rejects the wait promise if it is an RSG Promise still pending,
                // which drives the Catch handler below. If it has already settled or is another
                // type, failure is reported directly and the command retains itself and returns
                // without attaching handlers.
                var promise = waitForBuildingsPromise as Promise;
                if (promise != null && promise.CurState == PromiseState.Pending) {
                    promise.RejectWithGenericException(ERROR_LOADING_BUILDINGS);
                } else {
                    ReportEndToPreloading(false, ERROR_LOADING_BUILDINGS);
                    Retain();
                    return;
                }
            }
            
            waitForBuildingsPromise.Then(() => {
                ReportEndToPreloading(true);
                // Release comes before the remaining downloads start, so the sequence can continue
                // while they run.
                if (FeatureFlagsModel.WaitForInitialBuildings){
                    Release();
                }

                //Download non-immediate buildings.
                BuildingResourceProvider.PreloadBuildings();
            }).Catch(exception => {
                // A null exception falls back to the generic message; the failure is reported and
                // logged but does not stop the command.
                string errorMessage = exception != null ? exception.Message : ERROR_LOADING_BUILDINGS;
                ReportEndToPreloading(false, errorMessage);
                BKLoggingService.Log(errorMessage, LogLevelType.Error);
                if (FeatureFlagsModel.WaitForInitialBuildings){
                    Release();
                }
            });
        }
        
        private void ReportStartToPreloading(bool shouldWait, int buildingCount, int levelLookAhead) {
            var analyticsEvent = new BKAnalyticsEventDownloadBuildingStart {
                IsBlocking = shouldWait,
                BuildingCount = buildingCount,
                LookAhead = levelLookAhead
            };
            
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        private void ReportEndToPreloading(bool didSucceed, string error = null) {
            var analyticsEvent = new BKAnalyticsEventDownloadBuildingEnd {
                DidSucceed = didSucceed,
                FailReason = error
            };
           
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
