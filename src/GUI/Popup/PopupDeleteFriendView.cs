/*
 * Fills the delete-friend confirmation view with the player's name and avatar, or closes the view
 * at once when no player is given.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupDeleteFriendView : PopupView
    {
        private const string NAMED_MESSAGE_FORMAT = "DELETE {0}?";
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

            // The name is upper-cased into the format, e.g. "Bob" becomes "DELETE BOB?".
            _nameLabel.text = string.Format(NAMED_MESSAGE_FORMAT, player.Name.ToUpper());

            System.Action<Sprite> pictureCallback =
                (sprite) =>
                {
                    _avatarImage.sprite = sprite;
                };

            // The loader is given a clone of the player; each time it calls UpdateSprite, the
            // avatar image takes the new sprite.
            var loader = profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
            loader.UpdateSprite = pictureCallback;
        }
    }
}
