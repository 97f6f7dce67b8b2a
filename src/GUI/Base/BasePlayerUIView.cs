/*
 * Base for views that show a player's name and profile picture. Setup shows the default avatar at
 * once, then hands the view's UpdateSprite callback to a picture loader so the loaded image
 * replaces it. Only one loader is attached at a time, and ResetNameAndProfilePicture blanks the UI
 * and detaches it.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public abstract class BasePlayerUIView : View
    {
        [SerializeField]
        protected Image _profileImage;

        [SerializeField]
        protected Text _profileName;

        private IProfilePictureLoader _profilePictureLoader;
        private RectTransform _cachedRectTransform;

        /// <summary>
        /// Looked up on the first read and kept, so later reads reuse the stored component.
        /// </summary>
        protected RectTransform CachedRectTransform
        {
            get
            {
                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = gameObject.GetComponent<RectTransform>();
                }

                return _cachedRectTransform;
            }
        }

        protected void SetupNameAndProfilePicture(string playerName, IProfilePictureLoader loader, Sprite defaultAvatarSprite)
        {
            // A null or empty name, or no loader, clears the whole display rather than showing
            // partial data.
            if (playerName.IsNullOrEmpty() || loader == null)
            {
                ResetNameAndProfilePicture();
                return;
            }

            // Without an image component the loader is neither kept nor subscribed, and only the
            // name is set.
            if (_profileImage != null)
            {
                _profileImage.sprite = defaultAvatarSprite;

                if (_profilePictureLoader != null)
                {
                    // Detaching the previous loader stops a late picture for an earlier player
                    // from overwriting this one.
                    _profilePictureLoader.UpdateSprite = null;
                }

                _profilePictureLoader = loader;

                // Repeat this call when every the picture loader has finished loading its buffered requests
                _profilePictureLoader.UpdateSprite = UpdateSprite;
            }

            if (_profileName != null)
            {
                _profileName.text = playerName;
            }
        }

        protected void SetupNameAndProfilePicture(BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            if (player == null)
            {
                ResetNameAndProfilePicture();
                return;
            }

            // Asks the provider for this player's loader and its default avatar, then hands off to
            // the name-based overload.
            SetupNameAndProfilePicture(player.Name, profilePictureProvider.GetProfilePictureLoader(player), profilePictureProvider.DefaultAvatar);
        }

        private void UpdateSprite(Sprite sprite)
        {
            // Ignored when no image is assigned or the image has been destroyed, since a destroyed
            // Unity object compares equal to null.
            if (_profileImage == null)
            {
                return;
            }

            _profileImage.sprite = sprite;
        }

        protected void ResetNameAndProfilePicture()
        {
            if (_profileImage != null)
            {
                _profileImage.sprite = null;
            }

            if (_profileName != null)
            {
                _profileName.text = string.Empty;
            }

            if (_profilePictureLoader != null)
            {
                // Stop updating the UI about the picture
                _profilePictureLoader.UpdateSprite = null;
                _profilePictureLoader = null;
            }
        }
    }
}
