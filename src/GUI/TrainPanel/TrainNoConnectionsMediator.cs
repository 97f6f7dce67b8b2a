/*
 * Connects the no-connections view's two buttons to app actions. The connect button dispatches
 * ConnectToFacebookSignal. The invite button sends an analytics event with the share link, then
 * opens sharing with the last login's invite metadata. Listeners are added in OnRegister and
 * removed in OnRemove, so the handlers run only while the mediator is registered.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game.Session;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainNoConnectionsMediator : BaseMediator<TrainNoConnectionsView>
    {
        [Inject]
        public ISessionModel SesionModel { get; set; }

        [Inject]
        public IShareGameService ShareGameService { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public TrainNoConnectionsView MediatedTrainNoConnectionsView { get; private set; }

        public override void OnRegister()
        {
            this.MediatedTrainNoConnectionsView.ConnectToFacebookClickedSignal.AddListener(ConnectButtonClicked);
            this.MediatedTrainNoConnectionsView.InviteAFriendClickedSignal.AddListener(InviteButtonClicked);
        }

        private void ConnectButtonClicked()
        {
            ConnectToFacebookSignal.Dispatch();
        }

        private void InviteButtonClicked()
        {
            // The analytics event and the share both read the invite metadata of the last login
            // response, so that response has to be present.
            var inviteMetaData = SesionModel.LastLoginResponse.InviteMetaData;
            SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
            ShareGameService.ShareGame(SesionModel.LastLoginResponse.InviteMetaData);
        }

        public override void OnRemove()
        {
            this.MediatedTrainNoConnectionsView.ConnectToFacebookClickedSignal.RemoveListener(ConnectButtonClicked);
            this.MediatedTrainNoConnectionsView.InviteAFriendClickedSignal.RemoveListener(InviteButtonClicked);
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            // The event is tagged as triggered from travel.
            var eventData = new BKAnalyticsEventInviteFriendClicked(shareURL, BKAnalyticsEventInviteFriendClicked.TriggeredByType.Travel);
            BKAnalyticsManager.SendSessionEvent(eventData);
        }
    }
}
