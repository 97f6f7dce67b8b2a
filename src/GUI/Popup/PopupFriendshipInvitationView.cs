/*
 * Fills the friend request view with the requesting player's name and avatar, and closes the view
 * when no player is given.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;

using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupFriendshipInvitationView : PopupView
    {
        private const string NAMED_MESSAGE_FORMAT = "{0}\nWANTS TO BE YOUR FRIEND";
        [SerializeField]
        private Text _nameLabel;
    
        [SerializeField]
        private Image _avatarImage;

        public void Initialize(BasePlayer player,
                               IProfilePictureProvider profilePictureProvider)
        {
            if (player == null)
            {
                Close();
                return;
            }

            // The upper-cased name sits on its own line above the message, e.g. "Ann" gives "ANN"
            // followed by "WANTS TO BE YOUR FRIEND".
            _nameLabel.text = string.Format(NAMED_MESSAGE_FORMAT, player.Name.ToUpper());
        
            System.Action<Sprite> pictureCallback =
                (sprite) =>
                {
                    _avatarImage.sprite = sprite;
                };

            // Each sprite the loader delivers replaces the avatar image.
            var loader = profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
            loader.UpdateSprite = pictureCallback;
        }
    }
}
