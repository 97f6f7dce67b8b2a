/*
 * Builds a promotion popup from the PromotionWrapper in its Context. On show it sets the
 * background sprite, size and offset, and instantiates a button for each non-None entry from a
 * prefab chosen by its action. It then signals OnPromotionPopupViewReady so the mediator can wire
 * the clicks. The _initialized flag limits the build to once per opening, and Close resets it and
 * destroys the created buttons. DisposeAssets destroys the background and button textures, and
 * AdjustUIToScreenSize scales the content container.
 */
using System;
using System.Collections.Generic;
using BoardKings.LoginSettings;
using BoardKings.Navigation;
using BoardKings.Promotion;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using BoardKings.Services;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupPromotionView : PopupView, IScreenUIAdjustable
    {
        #region assign view prefabs

        [SerializeField]
        RectTransform _uiContentContainerRect;

        [SerializeField]
        Image _backgroundImageComponent;

        [SerializeField]
        private RectTransform _backgroundRectTransform;

        [SerializeField]
        private GameObject _bottonBasePrefab;

        [SerializeField]
        private GameObject _bottonBundlePrefab;

        [SerializeField]
        private GameObject _noBottonPrefab;

        [SerializeField]
        private GameObject _bottonInAppPrefab;

        [SerializeField]
        private Transform _buttonsHolder;

        #endregion
        #region private fields

        /// <summary>
        /// Buttons created by this view, tracked so RemoveButtons can unregister and destroy them.
        /// </summary>
        readonly private List<BasePromotionButton> _buttons = new List<BasePromotionButton>();

        /// <summary>
        /// True after the current opening's build; a repeated show reuses the buttons and only
        /// re-dispatches the ready signal.
        /// </summary>
        private bool _initialized;

        private PromotionWrapper _promotionWrapper;

        #endregion

        #region public fields

        /// <summary>
        /// Dispatched at the end of every ShowPromotion with the wrapper, whether or not the build
        /// ran.
        /// </summary>
        public readonly Signal<PromotionWrapper> OnPromotionPopupViewReady = new Signal<PromotionWrapper>();

        #endregion

        #region Unity methods

        /// <summary>
        /// Hooks ShowPromotion to OnShow ahead of the base Start.
        /// </summary>
        protected override void Start()
        {
            OnShow.AddListener(ShowPromotion);
            base.Start();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Uses the _promotionWrapper from the last ShowPromotion. It destroys the background
        /// texture and each button image texture, so these sprites can't be shown again afterwards.
        /// </summary>
        public void DisposeAssets()
        {
            Destroy(_backgroundImageComponent.sprite.texture);
            for (int i = 0; i < _promotionWrapper.ButtonImages.Length; i++)
            {
                Destroy(_promotionWrapper.ButtonImages[i].Sprite.texture);
            }
        }

        /// <summary>
        /// Runs the base close first, then resets the flag so the next show rebuilds, then removes
        /// the buttons and cleans up the elements.
        /// </summary>
        public override void Close()
        {
            base.Close();
            _initialized = false;

            RemoveButtons();
            CleanUpElements();
        }

        /// <summary>
        /// Casts Context directly, so a non-null context of another type throws here. RemoveButtons
        /// runs before the build so no earlier buttons remain.
        /// </summary>
        public void ShowPromotion(PopupView popupView)
        {
            _promotionWrapper = (PromotionWrapper)Context;

            if (!_initialized)
            {
                RemoveButtons();

                SetBackgroundImage();
                AddButtons();

                _initialized = true;
            }

            OnPromotionPopupViewReady.Dispatch(_promotionWrapper);
        }


        #endregion
        /// <summary>
        /// Adjusts the popup to optimal screen size.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The scale is 1 / GoldenAspectRatio capped at 1: a ratio of 1.25 gives 0.8, while 0.8
            // would give 1.25 and is clamped to 1, so the content is never scaled above 1.
            var canvasScaleFactor = Mathf.Min(1.0f, 1f / canvasScreenManager.GoldenAspectRatio);
            _uiContentContainerRect.localScale = new Vector3(
                canvasScaleFactor,
                canvasScaleFactor,
                1.0f
            );
        }
        /// <summary>
        /// The background rect takes the texture's pixel size and is placed at the wrapper's center
        /// offsets.
        /// </summary>
        private void SetBackgroundImage()
        {
            var backgorundImageData = _promotionWrapper.BackgroundImage;

            _backgroundImageComponent.sprite = backgorundImageData.Sprite;
            _backgroundRectTransform.sizeDelta = new Vector2(backgorundImageData.Sprite.texture.width, backgorundImageData.Sprite.texture.height);

            var backgroundCoordinates = _promotionWrapper.Data.CenterCoordinates;
            _backgroundRectTransform.anchoredPosition = new Vector2(backgroundCoordinates.XOffset, backgroundCoordinates.YOffset);
        }

        /// <summary>
        /// Entries with action None get no button, while NoButton entries do get one from the
        /// no-button prefab. Caching runs after all buttons exist and before the ready signal
        /// fires, so the mediator's name-based click wiring comes after it.
        /// </summary>
        private void AddButtons()
        {
            var buttonsImages = _promotionWrapper.ButtonImages;

            for (int i = 0; i < buttonsImages.Length; i++)
            {
                var promotionButtonData = _promotionWrapper.Data.Buttons[i];
                if (promotionButtonData.PopupAction == NavigationActionType.None)
                {
                    continue;
                }
                var buttonImageData = buttonsImages[i];

                InitButton(promotionButtonData, buttonImageData);                
            }

            ForceCacheElements();
        }

        /// <summary>
        /// Each button's element is unregistered by name before its object is destroyed, and the
        /// list is emptied afterwards.
        /// </summary>
        private void RemoveButtons()
        {
            foreach (var button in _buttons)
            {
                RemoveElement(button.ElementName);
                button.SetEnabled(false);
                Destroy(button.gameObject);
            }
            _buttons.Clear();
        }

        /// <summary>
        /// In-app buttons get the bundle's formatted price and bundle buttons get the gem price.
        /// NoButton and all other actions use the base component on two different prefabs.
        /// </summary>
        private void InitButton(PromotionButton buttonPromotionPopupData, PromotionButtonImageData buttonImageData)
        {
            switch (buttonPromotionPopupData.PopupAction)
            {
                case NavigationActionType.InAppPurchase:

                    var items = _promotionWrapper.Data.ItemBundle;

                    var newInAppPromotionButton = CreateButton<InAppPromotionButton>(_bottonInAppPrefab);
                    newInAppPromotionButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite, items.FormattedPrice);
                    _buttons.Add(newInAppPromotionButton);
                    break;

                case NavigationActionType.ItemBundlePurchase:

                    var newBundlePromotionButton = CreateButton<BundlePromotionButton>(_bottonBundlePrefab);
                    newBundlePromotionButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite, _promotionWrapper.Data.GemPriceForItemBundle);
                    _buttons.Add(newBundlePromotionButton);
                    break;
                case NavigationActionType.NoButton:

                    var newNoBasePromotionButton = CreateButton<BasePromotionButton>(_noBottonPrefab);
                    newNoBasePromotionButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite);
                    _buttons.Add(newNoBasePromotionButton);
                    break;
                default:

                    var newBasePromotionButton = CreateButton<BasePromotionButton>(_bottonBasePrefab);
                    newBasePromotionButton.InitPromotionButton(buttonPromotionPopupData.ButtonCoordinates, buttonImageData.ButtonName, buttonImageData.Sprite);
                    _buttons.Add(newBasePromotionButton);
                    break;
            }
        }

        private void AddButtonToButtonsContainer(GameObject buttonObject)
        {
            buttonObject.transform.SetParent(_buttonsHolder, false);
            buttonObject.transform.localScale = Vector3.one;
        }


        /// <summary>
        /// Instantiates the prefab, parents it under the holder without keeping its world position,
        /// resets its scale to one, and returns component T, which is null if the prefab lacks it.
        /// </summary>
        private T CreateButton<T>(GameObject Prefab)
        {
            var newBasePromotionButton = Instantiate(Prefab);
            AddButtonToButtonsContainer(newBasePromotionButton);

            return newBasePromotionButton.GetComponent<T>();
        }
    }
}
