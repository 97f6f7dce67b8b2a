/*
 * Shared end-of-trial popup that subclasses fill through the protected setters for player, rank,
 * score and prize. Callers control the confirm button and the loading indicator through the public
 * setters. Initialize passes the tournament visuals to the OnInitialize hook, which does nothing
 * here. Confirming disables the button before CollectPrizeSignal is dispatched, so a second tap
 * cannot ask twice.
 */
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    /// <summary>
    /// Base of the end-of-trial popup: the player's rank, score and prize, and a confirm button
    /// that asks to collect the prize.
    /// </summary>
    public abstract class BaseTrialPrizeCollectView : BasePlayerUIView
    {
        [Header("Prize Collect")]
        [SerializeField] private Text _rankLabel;
        [SerializeField] private Text _scoreLabel;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private GameObject _loadingIndicator;
        [SerializeField] private GameObject _winContainer;
        [SerializeField] private GameObject _loseContainer;
        [SerializeField] private Text _keysPrizeLabel;
        [SerializeField] private Text _gemsPrizeLabel;
        [SerializeField] private Text _energyPrizeLabel;
        [SerializeField] private GameObject _themePrizeIcon;

        public readonly Signal CollectPrizeSignal = new Signal();

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            OnInitialize(visualConfiguration);
        }

        protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
        }

        public void SetConfirmButtonInteractable(bool isInteractable)
        {
            _confirmButton.interactable = isInteractable;
        }

        public void SetLoadingIndicator(bool isOn)
        {
            _loadingIndicator.SafeSetActive(isOn);
        }

        /// <summary>
        /// Set on the confirm button; it is disabled until the view is set up again.
        /// </summary>
        public void OnConfirmButtonClicked()
        {
            SetConfirmButtonInteractable(false);
            CollectPrizeSignal.Dispatch();
        }

        protected void SetPlayerInfo(IProfilePictureProvider profilePictureProvider, LeaderboardPlayer player)
        {
            SetupNameAndProfilePicture(player, profilePictureProvider);
            // The rank label shows the raw position number, with no ordinal suffix.
            _rankLabel.text = player.Position.ToString();
        }

        protected void SetScore(long score)
        {
            _scoreLabel.text = score.GetCommaCurrency();
        }

        /// <summary>
        /// Shows the win or lose content; each prize amount is shown only when it is not zero.
        /// </summary>
        protected void SetUpPrize(TrialPrize prize, bool isWin)
        {
            // The win and lose containers are set before the null check, so a missing prize still
            // shows the right outcome and leaves the prize labels as they were.
            _winContainer.SafeSetActive(isWin);
            _loseContainer.SafeSetActive(!isWin);
            if (prize == null)
            {
                return;
            }

            SetPrizeAmount(_keysPrizeLabel, prize.Resource.Keys);
            SetPrizeAmount(_gemsPrizeLabel, prize.Resource.PremiumCurrency);
            SetPrizeAmount(_energyPrizeLabel, prize.Resource.Energy);
            // The theme icon shows only when the prize names a theme.
            _themePrizeIcon.SafeSetActive(prize.ThemeId.HasValue);
        }

        private static void SetPrizeAmount(Text label, long amount)
        {
            if (label == null)
            {
                return;
            }
            // Zero hides the label, while negative amounts still show. The text is written even
            // when the label is hidden.
            label.gameObject.SafeSetActive(amount != 0);
            label.text = amount.GetShortSuffixedNumberDisplay();
        }
    }
}
