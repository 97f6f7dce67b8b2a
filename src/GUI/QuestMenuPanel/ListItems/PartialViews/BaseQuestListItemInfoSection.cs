/*
 * Shows a before/after pair of avatar images whose sprites arrive through RSG promises.
 * PopulateImages first hides both images and turns on the optional loading effects, then
 * subscribes to each promise. When a promise resolves, its sprite is applied, its loading effect
 * is switched off and its image GameObject is shown. The two sides resolve independently, and a
 * callback runs only on resolution, so a rejected promise leaves that side hidden with its loading
 * effect on.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable CheckNamespace

namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews
{
    public class BaseQuestListItemInfoSection : MonoBehaviour
    {
        [SerializeField]
        private Image _avatarPreUpgradeImage;
        
        [SerializeField]
        private Image _avatarPostUpgradeImage;
    
        [Tooltip("This gameobject will be turned on as long as the sprite image is still loading")]
        [SerializeField]
        private GameObject _preUpgardeSpriteLoadingEffect;
    
        [SerializeField]
        [Tooltip("This gameobject will be turned on as long as the sprite image is still loading")]
        private GameObject _postUpgardeSpriteLoadingEffect;
    
        /// <summary>
        /// Lazily caches the image's GameObject on first access. The null check also fetches it
        /// again if the cached object was destroyed, since a destroyed Unity object compares equal
        /// to null.
        /// </summary>
        private GameObject _cachedPreUpgradeImageGameObject;
        private GameObject CachedPreUpgradeImageGameObject
        {
            get
            {
                if (_cachedPreUpgradeImageGameObject == null)
                {
                    _cachedPreUpgradeImageGameObject = _avatarPreUpgradeImage.gameObject;
                }

                return _cachedPreUpgradeImageGameObject;
            }
        }
        
        private GameObject _cachedPostUpgradeImageGameObject;
        private GameObject CachedPostUpgradeImageGameObject
        {
            get
            {
                if (_cachedPostUpgradeImageGameObject == null)
                {
                    _cachedPostUpgradeImageGameObject = _avatarPostUpgradeImage.gameObject;
                }

                return _cachedPostUpgradeImageGameObject;
            }
        }

        protected void PopulateImages(IPromise<Sprite> preUpgradeSpritePromise, IPromise<Sprite> postUpgradeSpritePromise)
        {
            // Hiding and showing the loading effects happens before subscribing, so a promise that
            // has already resolved still ends in the loaded state instead of being reset.
            CachedPreUpgradeImageGameObject.SetActive(false);
            CachedPostUpgradeImageGameObject.SetActive(false);
        
            SetLoadingEnabledIfEffectExists(_preUpgardeSpriteLoadingEffect, true);
            SetLoadingEnabledIfEffectExists(_postUpgardeSpriteLoadingEffect, true);
            
            preUpgradeSpritePromise
                .Then(sprite =>
                {
                    ApplyPreUpgradeAvatar(sprite);
                });

            postUpgradeSpritePromise
                .Then(sprite =>
                {
                    ApplyPostUpgradeAvatar(sprite);
                });
        }
        
        private void ApplyPreUpgradeAvatar(Sprite avatar)
        {
            SetAvatarSprite(_avatarPreUpgradeImage, avatar);
        
            SetLoadingEnabledIfEffectExists(_preUpgardeSpriteLoadingEffect, false);
            CachedPreUpgradeImageGameObject.SetActive(true);
        }
    
        private void ApplyPostUpgradeAvatar(Sprite avatar)
        {
            SetAvatarSprite(_avatarPostUpgradeImage, avatar);
        
            SetLoadingEnabledIfEffectExists(_postUpgardeSpriteLoadingEffect, false);
            CachedPostUpgradeImageGameObject.SetActive(true);
        }
        
        /// <summary>
        /// A null sprite disables the Image component, yet the caller still activates its
        /// GameObject and hides the loading effect.
        /// </summary>
        private void SetAvatarSprite(Image image, Sprite avatar)
        {
            // make sure that only if the avatar is actually loaded - enable the image component
            image.enabled = avatar != null;
        
            image.sprite = avatar;
        }
        
        private void SetLoadingEnabledIfEffectExists(GameObject loadingEffectGameObject, bool value)
        {
            // Loading effects are optional inspector fields, so an unassigned one is skipped.
            if (loadingEffectGameObject == null)
            {
                return;
            }
        
            loadingEffectGameObject.SetActive(value);
        }
    }
}
