/*
 * Sends a rewarded video analytics event marked as a card reward, built from the trigger, card and
 * video provider stored on the shared CardContext.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Cards.Context;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.context.api;
using MideRel.Logs;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceAnalyticsCommand : ParameterSendingCommand
    {
        [Inject]
        public CardContext CardContext { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        public override void RetainedExecute()
        {
            ReportAnalytics();
        }

        void ReportAnalytics()
        {
            // These CardContext fields are the ones RewardVideoSequenceGetRewardCommand sets in
            // OnGotServerReward, so they hold the values from the last reward that command
            // granted.
            BKAnalyticsEventRewardedVideo analyticsEvent = new BKAnalyticsEventRewardedVideo(CardContext.ParamSequenceTrigger, 
                                                                                             true, 
                                                                                             CardContext.ActiveGoToCard,
                                                                                             CardContext.VideoProvider);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }
    }
}
