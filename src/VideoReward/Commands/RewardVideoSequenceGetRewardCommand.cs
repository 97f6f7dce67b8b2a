/*
 * Continues the reward sequence from the video result. After a rewarded watch, it asks the server
 * for the reward while a minimum delay runs, then writes the card and provider into CardContext
 * and releases with the card. Any other result plays the video card hiding animation, fails the
 * command afterwards, and sends an analytics event with no card. Failure resets the video card
 * before the base class hides the overlay.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Cards;
using BoardKings.Cards.Context;
using BoardKings.Cards.Deck;
using BoardKings.Game.Communication;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;
using RSG;
using strange.extensions.context.api;
using strange.extensions.promise.api;
using MideRel.VideoReward;
using BoardKings.VideoReward.Communication;
using BoardKings.Utils.RSGPromiseExtensions;


namespace BoardKings.VideoReward.Commands
{
    public partial class RewardVideoSequenceGetRewardCommand : BaseRewardVideoSequenceCommand
    {
        #region Settings

        /// <summary>
        /// Length in seconds of the delay started alongside the server request; the reveal never
        /// comes sooner than this after the command starts.
        /// </summary>
        private const float MINIMUM_PRE_REVEAL_TIME = 2;

        #endregion

        /// <summary>
        /// The four card types that CheckCardTypeIsValid accepts.
        /// </summary>
        static readonly CardType[] AllowedCardTypes =
			new CardType[]{
				CardType.Cop,
				CardType.Energy,
				CardType.Keys,
				CardType.Premium
			};
		
		#region Assigned Parameters

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

		[Inject]
		public RewardVideoSequenceTriggerType ParamSequenceTrigger { get; private set; }

        [Inject]
        public RewardVideoResultType ParamVideoResultType { get; private set; }

        [Inject]
        public CardContext CardContext { get; private set; }

        #endregion

        public override void RetainedExecute()
        {
            bool wasRewardVideoSuccessful = ParamVideoResultType == RewardVideoResultType.VideoRewarded;
            if (wasRewardVideoSuccessful)
            {
                Logger.Log("Reward video adapter reported video was watched completely!", LogLevelType.Log);
                //Request reward and wait for minimum time:
                var minimumWaitPromise = DelayedDispatcher.DelayedPromise(MINIMUM_PRE_REVEAL_TIME);
                var getRewardPromise = GetAndValidateRewardFromServer();

                CardData rewardCardData = null;
                string videoProviderName = null;

                getRewardPromise
                    .Then((response) =>
                    {
                        rewardCardData = response.Card;
                        videoProviderName = response.AdProvider;

                        // Returning the delay promise makes the next Then wait for it, and the
                        // captured locals carry the response across that step.
                        return minimumWaitPromise;
                    })
                    .Then(() =>
                    {
                        OnGotServerReward(rewardCardData, videoProviderName);
                    })
                    .Catch((e) =>
                    {
                        // A rejection from the request, from the delay or from OnGotServerReward
                        // ends here, so the card is reset and the overlay hidden.
                        Fail();
                    });
            }
            else
            {
                Logger.Log("Reward Video result was: " + ParamVideoResultType, LogLevelType.Warn);
                // Fail is called once the hiding animation ends or times out.
                BKCardDeckService.PlayVideoCardHidingAnimation()
                    .Finally(() =>
                    {
                        Fail();
                    });

                // Sent right away without waiting for the animation; a null card marks the event
                // as not watched for a card reward.
                ReportAnalytics(null, null);
            }
        }

        protected override void PreFail()
        {
            //Clear video card:
            BKCardDeckService.ResetVideoCard();

            base.PreFail();
        }

        #region Handles

        /// <summary>
        /// Stores the reward in CardContext for later commands such as the analytics command, then
        /// passes the card on through ReleaseWithParameters.
        /// </summary>
        void OnGotServerReward(CardData cardData, string videoProviderName)
		{
			CardContext.ActiveGoToCard = cardData;
            CardContext.VideoProvider = videoProviderName;
            CardContext.ParamSequenceTrigger = ParamSequenceTrigger;
            ReleaseWithParameters(cardData);
		}

        /// <summary>
        /// Searches AllowedCardTypes one entry at a time and returns false for any type not listed.
        /// </summary>
        bool CheckCardTypeIsValid(CardType cardType)
        {
            foreach (var type in AllowedCardTypes)
            {
                if (type == cardType)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
        #region Reporting

        void ReportAnalytics(CardData cardData, string provider)
        {
            bool didWatchForCardReward = cardData != null;

            BKAnalyticsEventRewardedVideo analyticsEvent = new BKAnalyticsEventRewardedVideo(ParamSequenceTrigger, 
                                                                                             didWatchForCardReward, 
                                                                                             cardData, 
                                                                                             provider);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        #endregion
    }
}
