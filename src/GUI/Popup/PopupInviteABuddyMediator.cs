/*
 * Runs the popup that invites a friend to the game. The close button, the background and the
 * invite button all close it. The invite button also sends an invite-clicked analytics event,
 * tagged as triggered by running out of rolls, and shares the invite data from the last login
 * response. Every close is reported as Closed.
 */
using BoardKings.Analytics.Events;
using BoardKings.Game.Session;
using BoardKings.GameSettings;
using BoardKings.LoginSettings;
using BoardKings.Services;

namespace BoardKings.GUI.Popup
{
    public class PopupInviteABuddyMediator : BaseReportingPopupMediator
    {
        private const string INVITE_BUTTON_NAME = "inviteButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupInviteABuddyView PopupInviteABuddyView { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; set; }

        [Inject]
        public IShareGameService ShareGameService { get; set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.InviteABuddy;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return PopupInviteABuddyView;
            }
        }

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.SetClickToClose(INVITE_BUTTON_NAME);
            popupConfig.SetOnClick(INVITE_BUTTON_NAME, OnInviteClicked);
            popupConfig.ApplyToPopup(PopupInviteABuddyView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            // Registered before base.OnPopupShown runs.
            MediatedBasePopupView.RegisterOnClose(OnClose);

            base.OnPopupShown(source);
        }

        private void OnClose()
        {
            ReportClosed(PopupActionType.Closed);
        }

        private void OnInviteClicked()
        {
            // The invite data is read here for the analytics event, then read again from the
            // session for the share call.
            InviteMetaData inviteMetaData = SessionModel.LastLoginResponse.InviteMetaData;
            SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
            ShareGameService.ShareGame(SessionModel.LastLoginResponse.InviteMetaData);
            // Clears the view's context once sharing has been started.
            PopupInviteABuddyView.Context = null;
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            var analyticEvent = new BKAnalyticsEventInviteFriendClicked(shareURL, BKAnalyticsEventInviteFriendClicked.TriggeredByType.OutOfRolls);
            // BKAnalyticsManager is inherited, as this mediator declares no such member.
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }
    }
}
