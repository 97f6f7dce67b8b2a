/*
 * Configures the video reward adapter from the server login response. It sets the per-day cap, the
 * videos left, the refill amount and a refill timer whose first tick is shortened by the time
 * already elapsed since the player last received a video. Login must already have filled
 * LoginContext.LoginResponse, otherwise an exception is thrown. Missing video settings, or a
 * forced failure, skip the adapter but still report full progress and a failed-initialization
 * analytics event, so the startup step finishes either way.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Logs;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.VideoReward;
using MideRel.Logs;
using strange.extensions.promise.api;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeVideoRewardAdapterCommand : BaseStartupCommand
    {
        #region Constants
        private const string VIDEO_REWARD_ADATPER_LOGGER_PREFIX = "VideoRewardAdapter";
        #endregion Constants

        #region Constructor
        public InitializeVideoRewardAdapterCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public IBKVideoRewardAdapter VideoRewardAdapter { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        protected override void InternalExecute(bool forceFail)
        {
            // This throws instead of reporting progress, because the player id (the response Key)
            // is needed.
            if (LoginContext.LoginResponse == null)
            {
                throw new System.Exception("Cannot initialize video reward adapter before login occured. Player Id is required.");
            }

            IJellyLogger logger = BKLoggingService.GetLogger(VIDEO_REWARD_ADATPER_LOGGER_PREFIX);

            // A forced failure takes the same path as missing settings and logs the same message.
            if (forceFail || LoginContext.LoginResponse.CurrentSettings == null || LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings == null)
            {
                ReportToAnalytics(false);
                
                LoadingService.ReportProgress<InitializeVideoRewardAdapterCommand>(1);

                logger.Log("Cannot initialize video reward adapter - server settings for video rewards were not supplied", LogLevelType.Error);
                return;
            }

            int maxVideosPerDay = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.MaxVideoAmount;
            long lastReceivedVideoTimestamp = LoginContext.LoginResponse.Player.LastReceivedVideoTimestamp;
            int refillDurationInSeconds = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.VideoRefillDurationInSeconds;
            int videosToAddForRefill = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.VideoRefillAmount;
            // Both timestamps are in ticks. Their difference, server time minus the last video
            // time, is converted to elapsed seconds.
            var durationSinceLastReceivedVideoInSeconds = TimestampUtil.GetSecondsFromTicks(LoginContext.LoginResponse.ServerTimestamp - lastReceivedVideoTimestamp);
            int videosLeft = LoginContext.LoginResponse.Player.VideosLeft;
            string userId = LoginContext.LoginResponse.Key;
            // This is the time left until the next refill. For example, a 3600 s refill with 1000
            // s elapsed gives 2600 s. If more than a full refill duration has passed, the value
            // drops below zero.
            float refillTime = refillDurationInSeconds - (float)durationSinceLastReceivedVideoInSeconds;

            // The timer gets the full refill duration as well as the computed remaining time. It
            // is then handed to the adapter together with the refill amount.
            Timer refillTimer = TimerRunner.FireTimer(refillDurationInSeconds, null, true, refillTime, true);

            VideoRewardAdapter.InitializeAndEnable(userId, videosLeft, maxVideosPerDay, refillTimer, videosToAddForRefill, logger);

            LoadingService.ReportProgress<InitializeVideoRewardAdapterCommand>(1);

            ReportToAnalytics(true);
        }

        //-------------------------------------------------------------------------------------------------------------
        private void ReportToAnalytics(bool didInitialize)
        {
            ReportPreloadingAnalyticsEvent(new BKAnalyticsEventInitVideoAdapter()
                                            {
                                                DidInitialize = didInitialize
                                            });
        }
    }
}
