/*
 * Runs the confirmation popup for removing a friend. When the popup is shown, it takes the player
 * from the view's context, keeps that player and their public id for later calls, fills the view
 * and sends an enter analytics event. It also registers an exit event to be sent when the popup
 * closes. Pressing yes asks the friends service to delete the friend behind a transparent overlay,
 * then sends a removal event and closes; pressing no only closes. The exit event reports whether
 * yes was pressed.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook;
using BoardKings.GUI.Overlay;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupDeleteFriendMediator : BasePopupMediator
    {
        private const string YES_BUTTON = "yesButton";
        private const string NO_BUTTON = "noButton";
        private string _playerId;
        private BasePlayer _player;
        /// <summary>
        /// Set by PressedYes before the delete request settles, so the exit event sent on close
        /// reports true whatever the request's outcome.
        /// </summary>
        private bool _removedFriend;

        [Inject]
        public PopupDeleteFriendView MediatedPopupView { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.DeleteFriend; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        #region Dependencies

        [Inject] public IProfilePictureProvider ProfielPictureProvider { get; private set; }
        [Inject] public BK.FriendConnector.IFriendsManagementService FriendsManagementService { get; private set; }
        [Inject] public IBKFacebookService BKFacebookService { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IOverlayManager OverlayManager { get; private set; }

        #endregion

        /// <summary>
        /// Wires the yes and no buttons, by their element names, to PressedYes and PressedNo.
        /// </summary>
        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(YES_BUTTON, PressedYes);
            popupConfig.SetOnClick(NO_BUTTON, PressedNo);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);

            // The cast yields null when the context is not a BasePlayer, which is left to the
            // view's own null check to close the popup.
            _player = source.Context as BasePlayer;
            // _playerId stays null when there is no player, and every analytics event below is
            // built from it either way.
            _playerId = _player != null ? _player.PublicPlayerId : null;
            MediatedPopupView.Initialize(_player, ProfielPictureProvider);

            // Sent only after _player and _playerId are set, because the event and GetUserType
            // read them.
            SendRemovePopupOpenedAnalyticEvent();
            MediatedBasePopupView.RegisterOnClose(SendRemovePopupClosedAnalyticEvent);
        }

        private void PressedNo()
        {
            MediatedBasePopupView.Close();
        }

        private void PressedYes()
        {
            _removedFriend = true;
            string overlayToken;
            // The out token identifies this overlay so the Finally callback can hide exactly this
            // one.
            OverlayManager.Show(OverlayType.Transparent, out overlayToken, null, true);
            // Finally runs once the delete promise settles, on success or failure, so in both
            // cases the overlay is hidden, the removal event is sent and the popup closes.
            FriendsManagementService.DeleteFriend(_playerId).Finally(() =>
            {
                OverlayManager.Hide(overlayToken);
                SendFriendIgnoredAnalyticEvent();
                MediatedBasePopupView.Close();
            });
        }

        private void SendRemovePopupOpenedAnalyticEvent()
        {
            BKAnalyticsEventRemoveFriendEnter analyticEvent = new BKAnalyticsEventRemoveFriendEnter(_playerId, GetUserType());

            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        private void SendRemovePopupClosedAnalyticEvent()
        {
            BKAnalyticsEventRemoveFriendExit analyticEvent = new BKAnalyticsEventRemoveFriendExit(_playerId, GetUserType(), _removedFriend);

            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        /// <summary>
        /// Returns Facebook when the Facebook service reports the stored player as a Facebook
        /// friend, otherwise None.
        /// </summary>
        private RemoteUserTypes GetUserType()
        {
            RemoteUserTypes userType = RemoteUserTypes.None;
            if (BKFacebookService.IsFacebookFriend(_player))
            {
                userType = RemoteUserTypes.Facebook;
            }
            return userType;
        }

        private void SendFriendIgnoredAnalyticEvent()
        {
            BKAnalyticsEventFriendRemoved analyticEvent = new BKAnalyticsEventFriendRemoved(_playerId);
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }
    }
}
