/*
 * Displays the challenge result popup as a specialization of the trial prize-collect view.
 * SetUpView chooses between win and loss by whether a prize is given, then fills the confirm
 * label, player info, score and prize. OnInitialize applies colors and sprites from a tournament
 * bundle, and AdjustUIToScreenSize fits the popup under the screen's top padding and scales its
 * content. Open and Close ignore their context and only raise signals for the mediator to answer.
 */
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using strange.extensions.signal.impl;
using MideRel.Extensions;
using RSG;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Challenge
{
    public class ChallengePrizeCollectView : BaseTrialPrizeCollectView, IScreenUIAdjustable, IUIPanel
    {
        /// <summary>
        /// Confirm label for a popup with no prize; the CLAIM text is used when a prize exists.
        /// </summary>
        private const string CONFIRM_BUTTON_LOST_TEXT = "OK";
        private const string CONFIRM_BUTTON_WON_TEXT = "CLAIM";

        [Header("Containers")]
        [SerializeField] private RectTransform _backgroundRectTransform;
        [SerializeField] private RectTransform _contentRectTransform;

        [Header("Challenge Popup Data")]
        [SerializeField] private Image _popupBackgroundImage;
        [SerializeField] private Image _headerImage;
        [SerializeField] private Image _titleImage;
        [SerializeField] protected Text _okButtonLabel;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Image _closeButtonBaseImage;
        [SerializeField] private Image _closeButtonShineImage;
        [SerializeField] private Image _closeButtonXIconImage;

        private bool _isWinPopup;
        
        public readonly Signal OnOpenRequestedSignal = new Signal();
        public readonly Signal OnCloseRequestedSignal = new Signal();

        public void SetUpView(LeaderboardPlayer player, TrialPrize prize, Player.Profile.IProfilePictureProvider profilePictureProvider)
        {
            if (player == null)
            {
                // Without a player row nothing changes, so the previous content and button states
                // stay.
                return;
            }

            _isWinPopup = prize != null;

            // Both buttons are re-enabled on every setup, including the second call made after a
            // successful collect.
            _closeButton.interactable = true;
            SetConfirmButtonInteractable(true);

            _okButtonLabel.text = _isWinPopup ? CONFIRM_BUTTON_WON_TEXT : CONFIRM_BUTTON_LOST_TEXT;

            SetPlayerInfo(profilePictureProvider, player);
            SetScore(player.TournamentScore);
            // The prize is null on a loss, and the win flag tells the prize setup which case it is
            // showing.
            SetUpPrize(prize, _isWinPopup);
        }

        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch();
        }
        
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            var rectTransform = transform as RectTransform;
            // Extends the popup's top edge by TopPadding; for example, a padding of 40 sets the
            // top offset to 40.
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, canvasScreenManager.TopPadding);

            if (_backgroundRectTransform != null)
            {
                // The background's top offset becomes the negative padding, for example -40, which
                // pulls it back below the extended edge.
                _backgroundRectTransform.offsetMax = new Vector2(_backgroundRectTransform.offsetMax.x, -canvasScreenManager.TopPadding);
            }

            if (_contentRectTransform != null)
            {
                var invertAspectRatio = 1f / canvasScreenManager.GoldenAspectRatio;
                // All three axes are scaled here; for example, a golden ratio of 1.25 gives 0.8 on
                // each axis.
                _contentRectTransform.localScale = new Vector3(invertAspectRatio, invertAspectRatio, invertAspectRatio);
            }
        }

        protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
            _popupBackgroundImage.color = visualConfiguration.UIBackgroundColor;
            _headerImage.sprite = visualConfiguration.HeaderSprite;
            _titleImage.sprite = visualConfiguration.TitleSprite;
            // The close button's base, shine and X icon are each tinted from the bundle's
            // close-button settings.
            _closeButtonBaseImage.color = visualConfiguration.CloseButtonConfiguration.BaseColor;
            _closeButtonShineImage.color = visualConfiguration.CloseButtonConfiguration.ShineColor;
            _closeButtonXIconImage.color = visualConfiguration.CloseButtonConfiguration.XColor;
        }
    }
}
