/*
 * Connects the Facebook rewards view to the game. It fills the view's reward labels from the login
 * settings' Facebook connect bonuses. A connect click becomes a ConnectToFacebookSignal dispatch,
 * and an invite click becomes an analytics event followed by a share of the last login response's
 * invite metadata. Reward values are set at construction: at once if login settings are
 * initialized, otherwise on the first ready signal. Click listeners are added in OnRegister and
 * removed in OnRemove, so the two lists must stay matched.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game.Session;
using BoardKings.LoginSettings;
using BoardKings.Services;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.FacebookRewardsComponent
{
	public class FacebookRewardsComponentMediator : Mediator
	{
		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IShareGameService ShareService { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public FacebookRewardsComponentView MediatedFacebookRewardsComponentView { get; private set; }

		[PostConstruct]
		public void Initialize()
		{
			// When settings are not ready yet, SetValues is deferred to LoginSettingsReadySignal.
			// AddOnce detaches it after the first dispatch, so it runs a single time.
			if (!LoginSettingsModel.IsInitialized)
			{
				LoginSettingsModel.LoginSettingsReadySignal.AddOnce(SetValues);
			}
			else
			{
				SetValues();
			}
		}

		public override void OnRegister()
		{
			MediatedFacebookRewardsComponentView.ConnectToFacebookClickedSignal.AddListener(ConnectButtonClicked);
			MediatedFacebookRewardsComponentView.InviteFriendClickedSignal.AddListener(OnInviteFriendClicked);

			base.OnRegister();
		}

		public override void OnRemove()
		{
			MediatedFacebookRewardsComponentView.ConnectToFacebookClickedSignal.RemoveListener(ConnectButtonClicked);
			MediatedFacebookRewardsComponentView.InviteFriendClickedSignal.RemoveListener(OnInviteFriendClicked);

			base.OnRemove();
		}

		private void SetValues()
		{
			// The bonus fields map by position onto the view's parameters: Keys fills the coins
			// label, PremiumCurrency the gems label and Energy the rolls label.
			var facebookReward = LoginSettingsModel.GetFacebookConnectBonuses();
			MediatedFacebookRewardsComponentView.SetRewardValues(facebookReward.Keys, facebookReward.PremiumCurrency, facebookReward.Energy);
		}

		private void ConnectButtonClicked()
		{
			ConnectToFacebookSignal.Dispatch();
		}

		private void OnInviteFriendClicked()
		{
			// The analytics event is sent before sharing. It carries the share URL and the trigger
			// source serialized on the view.
			var inviteMetadata = SessionModel.LastLoginResponse.InviteMetaData;
			SendInviteClickedAnalyticEvent(inviteMetadata.ShareURL);

			ShareService.ShareGame(inviteMetadata);
		}

		private void SendInviteClickedAnalyticEvent(string shareURL)
		{
			var inviteFriendClicked = new BKAnalyticsEventInviteFriendClicked(shareURL,
				MediatedFacebookRewardsComponentView.GetTriggerBySource());
			BKAnalyticsManager.SendSessionEvent(inviteFriendClicked);
		}
	}
}
