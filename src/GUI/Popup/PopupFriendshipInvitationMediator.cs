/*
 * Runs the popup that shows an incoming friend request. On show, it reads the requesting player
 * from the view's context, keeps their public id and fills the view. Yes approves the request and
 * no ignores it through the friends service. Either button closes the popup right after issuing
 * the call, without waiting for a result.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupFriendshipInvitationMediator : BasePopupMediator
    {
        private const string YES_BUTTON = "yesButton";
        private const string NO_BUTTON = "noButton";
        private string _playerId;

        [Inject]
        public PopupFriendshipInvitationView MedaitedPopupFriendshipInvitationView { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfielPictureProvider { get; private set; }

        [Inject]
        public BK.FriendConnector.IFriendsManagementService FriendsManagementService { get; private set; }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MedaitedPopupFriendshipInvitationView;
            }
        }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.FriendshipInvitation;
            }
        }

        /// <summary>
        /// Binds the yes and no buttons, by element name, to PressedYes and PressedNo.
        /// </summary>
        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(YES_BUTTON, PressedYes);
            popupConfig.SetOnClick(NO_BUTTON, PressedNo);
            popupConfig.ApplyToPopup(MedaitedPopupFriendshipInvitationView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
                
            // A context that is not a BasePlayer yields null, which is left to the
            // view's null check.
            var player = source.Context as BasePlayer;
            // With no player the id stays null, and the view's Initialize closes the popup.
            _playerId = player != null ? player.PublicPlayerId : null;
            MedaitedPopupFriendshipInvitationView.Initialize(player, ProfielPictureProvider);
        }

        private void PressedNo()
        {
            // The id comes from the context of the last shown popup and is passed on unchanged,
            // even when it is null.
            FriendsManagementService.IgnoreRequest(_playerId);
            MediatedBasePopupView.Close();
        }

        private void PressedYes()
        {
            FriendsManagementService.ApproveRequest(_playerId);

            MediatedBasePopupView.Close(); 
        }
    }
}
