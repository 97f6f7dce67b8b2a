/*
 * Holds the global challenge leaderboard popup's visuals and its open and close entry points.
 * Initialize applies the bundle's close button colors, background color and title sprite, hides
 * the info player item and records the content's designed height, which AdjustUIToScreenSize later
 * needs. Open, Close and the close button only dispatch OpenRequestedSignal or
 * CloseRequestedSignal, so the listener does the actual showing and hiding. The info player item
 * is filled and toggled only when asked.
 */
using BoardKings.GUI.Trial.Tournament;
using BoardKings.GUI.Trial;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Utils.GUI;
using BoardKings.Player.Profile;
using BoardKings.Challenge;

namespace BoardKings.GUI.Trial.GlobalChallenge
{
    public class GlobalChallengeLeaderboardView : BaseTrialLeaderboardView, IScreenUIAdjustable, IUIPanel
    {
        #region Fields
        [SerializeField]
        private TournamentLeaderboardItem _infoPlayerItem;

        [SerializeField, Header("Visual Settings")]
        private RectTransform _backgroundRectTransform;

        [SerializeField]
        private RectTransform _contentRectTransform;

        [SerializeField]
        protected Button _closeButton;

        [SerializeField]
        protected Image _closeButtonBaseImage;

        [SerializeField]
        protected Image _closeButtonShineImage;

        [SerializeField]
        protected Image _closeButtonXIconImage;

        [SerializeField]
        protected Image _popupBackgroundImage;

        [SerializeField]
        protected Image _titleImage;
        #endregion

        #region Fields - Scaling
        /// <summary>
        /// This value is set in Initialize. If AdjustUIToScreenSize runs first, it is still 0 and
        /// the computed visible height comes out negative.
        /// </summary>
        private float _originalContentHeight;
        #endregion

        #region Signals
        /// <summary>
        /// Both signals carry no payload, and the view never activates or deactivates itself.
        /// </summary>
        public readonly Signal OpenRequestedSignal = new Signal();
        public readonly Signal CloseRequestedSignal = new Signal();

        #endregion

        #region Visual Configuration
        private void SetCloseButtonColors(Scriptables.ScriptableTournamentBundle visualConfiguration)
        {
            _closeButtonBaseImage.color = visualConfiguration.CloseButtonConfiguration.BaseColor;
            _closeButtonShineImage.color = visualConfiguration.CloseButtonConfiguration.ShineColor;
            _closeButtonXIconImage.color = visualConfiguration.CloseButtonConfiguration.XColor;
        }

        private void SetUpPopup(Scriptables.ScriptableTournamentBundle visualConfiguration)
        {
            _popupBackgroundImage.color = visualConfiguration.UIBackgroundColor;
            _titleImage.sprite = visualConfiguration.TitleSprite;
        }
        #endregion

        #region Public Methods
        public override void Initialize(Scriptables.ScriptableTournamentBundle visualConfiguration)
        {
            base.Initialize(visualConfiguration);

            SetCloseButtonColors(visualConfiguration);
            SetUpPopup(visualConfiguration);

            SetInfoPlayerVisibility(false);

            // The height is read once, before any resizing, so later adjustments always start from
            // the designed height.
            _originalContentHeight = _contentRectTransform.sizeDelta.y;
        }

        public void SetInfoPlayer(TournamentLeaderboardItemData playerData, IProfilePictureProvider profilePictureProvider, IChallengeService challengeService)
        {
            // When no info item is assigned, both info-player methods do nothing.
            if (_infoPlayerItem == null)
            {
                return;
            }

            if (playerData != null)
            {
                _infoPlayerItem.gameObject.SafeSetActive(active: true);

                // The item is styled with the service's visual configuration and its rank is
                // hidden. When playerData is null the item is deactivated instead.
                _infoPlayerItem.SetData(playerData, profilePictureProvider, challengeService, challengeService.TrialVisualConfiguration);
                _infoPlayerItem.ShowRank(false);
            }
            else
            {
                _infoPlayerItem.gameObject.SafeSetActive(active: false);
            }
        }

        public void SetInfoPlayerVisibility(bool doShow)
        {
            if(_infoPlayerItem != null)
            {
                _infoPlayerItem.gameObject.SafeSetActive(doShow);
            }
        }

        public void SetCloseButtonInteractive(bool isInteractive)
        {
            _closeButton.interactable = isInteractive;
        }

        public void OnCloseButtonPressed()
        {
            // The close button goes through Close, so both paths dispatch the same signal.
            Close(null);
        }

        public void Open(object context)
        {
            OpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            CloseRequestedSignal.Dispatch();
        }
        #endregion

        #region UI Adjustment        
        public override void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            base.AdjustUIToScreenSize(canvasScreenManager);

            // Example: a GoldenAspectRatio of 1.25 gives a scale of 0.8. With an original height
            // of 1000 and a TopPadding of 50, the visible height is 1000 - 50 * 2 * 0.8 = 920.
            var contentAspectScale = 1f / canvasScreenManager.GoldenAspectRatio;
            var contentVisibleHeight = _originalContentHeight - canvasScreenManager.TopPadding * 2 * contentAspectScale;

            // Adjust Root Canvas
            var topAdjuster = transform as RectTransform;
            // The root's top edge moves up by TopPadding, while the background's top edge moves
            // down by the same amount.
            topAdjuster.offsetMax = new UnityEngine.Vector2(topAdjuster.offsetMax.x, canvasScreenManager.TopPadding);
            _backgroundRectTransform.offsetMax = new UnityEngine.Vector2(_backgroundRectTransform.offsetMax.x, -canvasScreenManager.TopPadding);

            // The scale is applied to all three axes. Only the height of sizeDelta changes; the
            // width is kept.
            _contentRectTransform.transform.localScale = new UnityEngine.Vector3(contentAspectScale, contentAspectScale, contentAspectScale);
            _contentRectTransform.sizeDelta = new UnityEngine.Vector2(_contentRectTransform.sizeDelta.x, contentVisibleHeight);
        }
        #endregion
    }
}
