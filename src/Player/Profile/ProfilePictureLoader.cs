/*
 * Hands a profile picture to a consumer whenever it becomes available, whether that happens before
 * or after the consumer subscribes. The constructor subscribes to the sprite promise. A resolved
 * sprite is stored and pushed to the current UpdateSprite callback. A failure pushes the
 * provider's default avatar instead. Assigning UpdateSprite immediately replays the stored sprite,
 * or the default avatar if nothing has been stored yet.
 */
using System;
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Player.Profile
{
    public class ProfilePictureLoader : IProfilePictureLoader
    {
        private readonly IPromise<Sprite> _spritePromise;
        private readonly IProfilePictureProvider _profilePictureProvider;

        private Action<Sprite> _updateSprite;
        private Sprite _currentSprite;

        public ProfilePictureLoader(IPromise<Sprite> spritePromise, IProfilePictureProvider profilePictureProvider)
        {
            _spritePromise = spritePromise;
            _profilePictureProvider = profilePictureProvider;

            _spritePromise.Then(OnPictureUpdated);
            _spritePromise.Fail(OnPromiseFailed);
        }

        public Action<Sprite> UpdateSprite
        {
            get { return _updateSprite; }
            set
            {
                _updateSprite = value;

                // Replaying on assignment means a callback set after the promise has already
                // resolved still receives the picture. A failed promise stores nothing, so a later
                // assignment gets the default avatar.
                OnPictureUpdated(_currentSprite ?? _profilePictureProvider.DefaultAvatar);
            }
        }

        private void OnPromiseFailed(Exception obj)
        {
            _updateSprite.SafeInvoke(_profilePictureProvider.DefaultAvatar);
        }

        private void OnPictureUpdated(Sprite sprite)
        {
            _currentSprite = sprite;
            _updateSprite.SafeInvoke(sprite);
        }
    }
}
