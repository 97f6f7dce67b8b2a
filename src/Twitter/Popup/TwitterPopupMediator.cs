/*
 * Drives the Twitter share popup: wires the close and tweet buttons and shows the gem reward. The
 * back and close paths record Dismiss, report the close and raise the closed signal. Tweeting
 * raises the signal with Tweet and closes the popup at once. It then chains the reward request,
 * opening the tweet, a 2-second wait, a local gem grant with an on-board indicator, and the close
 * report. The analytics close event reads _lastCloseType, so that field is set before every
 * ReportClosed.
 */
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup;
using BoardKings.Player;
using BoardKings.Economy;
using BoardKings.Player.Signals;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;
using BoardKings.Analytics.Events.TwitterShare;
using BoardKings.Utils.DelayDispatch;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Twitter.Signals;

namespace BoardKings.Twitter.Popup 
{
	public class TwitterPopupMediator : BaseReportingPopupMediator
	{
		private const float GRANT_REWARD_DELAY = 2f;
		private const string CLOSE_BUTTON_NAME = "CloseButton";
		private const string TWEET_BUTTON_NAME = "TweetButton";
		private const string GEMS_LABEL_NAME = "GemsLabel";

		[Inject]
		public IBoardModel BoardModel { get; private set; }
		
		[Inject]
		public IGameServerMediatorService ServerMediatorService { get; set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		
		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; set; }
		
		[Inject]
		public ITwitterManager TwitterManager { get; set; }
		
		[Inject]
		public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

		[Inject]
		public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; set; }

		[Inject]
		public TwitterPopupClosedSignal TwitterPopupClosedSignal { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public TwitterPopupView MediatedPopupView { get; set; }

		protected override PopupType PopupType
		{
			get
			{
				return PopupType.TwitterShare;
			}
		}

		protected override PopupView MediatedBasePopupView
		{
			get
			{
				return MediatedPopupView;
			}
		}

		/// <summary>
		/// Read by GeneratePopupAnalyticsCloseEvent; both close paths set it before reporting, so
		/// the event carries Dismiss or Tweet.
		/// </summary>
		private TwitterPopupCloseType _lastCloseType;
		
		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();
			popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnCloseClicked);
			popupConfig.SetOnClick(TWEET_BUTTON_NAME, OnTweedClicked);
			popupConfig.SetText(GEMS_LABEL_NAME, TwitterShareFlowManager.GemsReward.ToString());
			popupConfig.ApplyToPopup(MediatedPopupView);
		}

		protected override BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsCloseEvent(PopupActionType popupActionType)
		{
			return new BKAnalyticsEventTwitterSharePopupClosed(TwitterShareFlowManager.TwitterPopupMode, _lastCloseType, TwitterShareFlowManager.GemsReward);
		}
		
		/// <summary>
		/// The back key goes through the same PreCloseAction as the close button, so both report
		/// Dismiss.
		/// </summary>
		protected override void OnBackClicked()
		{
			PreCloseAction();
			base.OnBackClicked();
		}
		
		private void OnCloseClicked()
		{
			PreCloseAction();
			MediatedBasePopupView.Close();
		}
		
		private void PreCloseAction()
		{
			_lastCloseType = TwitterPopupCloseType.Dismiss;
			ReportClosed(PopupActionType.Closed);
			TwitterPopupClosedSignal.Dispatch(_lastCloseType);
		}
		
		private void OnTweedClicked()
		{
			_lastCloseType = TwitterPopupCloseType.Tweet;
			TwitterPopupClosedSignal.Dispatch(_lastCloseType);

			// Each step starts only after the previous one resolves, so if the reward request
			// fails, no tweet is opened and no gems are granted.
			ServerMediatorService.GetTwitterShareRewards()
				.Then(() => {
					TwitterManager.Tweet(TwitterShareFlowManager.TweetText, TwitterShareFlowManager.TweetURL);
				})
				.Then(() => {
					return DelayedDispatcher.DelayedPromise(GRANT_REWARD_DELAY);
				})
				.Then(() => {
					GrantRewards(TwitterShareFlowManager.GemsReward);
				})
				.Then(() => {
					ReportClosed(PopupActionType.Closed);
				});

			// Runs right after the chain starts, so the tweet, reward and report all happen after
			// the popup has closed.
			MediatedBasePopupView.Close();
		}
		
		/// <summary>
		/// Adds the gems to the local resources, announces the change, then shows the gain at the
		/// player's current path tile at scale 2.
		/// </summary>
		private void GrantRewards(int premium)
		{
			var resource = new BKResource();
			resource.PremiumCurrency = premium;

			ResourcesModel.ModifyResources(resource);
			PlayerDataChangedSignal.Dispatch();
			
			var worldPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).Position;
			var context = new ResourceIndicationContext
			{
				WorldPosition = worldPosition,
				Scale = 2f
			};
			ResourcesIndicationService.IndicateResources(resource, context);
		}
	}
}
