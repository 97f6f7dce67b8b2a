/*
 * Renders one pooled row, showing either its tier container or its player container. A tier row
 * gets a 1-based crown number, a prize line built from the tier's gifts and theme name, and
 * colours picked by tier index. A player row gets name, picture, rank and comma-formatted score,
 * with the local player's row highlighted. When the bundle or its item configuration is missing,
 * only text is set. Colours then keep whatever values the row instance already had, and so do tier
 * indexes beyond the colour arrays.
 */
using System.Collections.Generic;
using BoardKings.GUI.Base;
using BoardKings.GUI.Trial.Tournament.Configuration;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// A pooled trial leaderboard row: a prize tier header or a ranked player, coloured from the
    /// trial's leaderboard item configuration.
    /// </summary>
    public class TournamentLeaderboardItem : BasePlayerUIView, IDynamicListItem
    {
        private const string PRIZE_SEPARATOR = " + ";

        [Header("Tier")]
        [SerializeField] private GameObject _tierContainer;
        [SerializeField] private Image _tierBackground;
        [SerializeField] private Text _tierNameLabel;
        [SerializeField] private Text _tierPrizeLabel;
        [SerializeField] private Image _tierCrown;
        [SerializeField] private Text _tierIndexLabel;

        [Header("Player")]
        [SerializeField] private GameObject _playerContainer;
        [SerializeField] private Image _playerBackground;
        [SerializeField] private GameObject _rankContainer;
        [SerializeField] private Text _rankLabel;
        [SerializeField] private Text _scoreLabel;

        public RectTransform RectTransform => CachedRectTransform;

        public void SetData(TournamentLeaderboardItemData data, IProfilePictureProvider profilePictureProvider,
            IPlayerTrialService trialService, ScriptableTournamentBundle visualConfiguration)
        {
            // Exactly one container is active per row. The other is hidden, so a reused row shows
            // nothing left over from its previous type.
            bool isTier = data.ItemType == TournamentLeaderboardItemType.Tier;
            _tierContainer.SafeSetActive(isTier);
            _playerContainer.SafeSetActive(!isTier);

            // A missing bundle and a missing item configuration both give null, and both setters
            // then set text only.
            var configuration = visualConfiguration != null ? visualConfiguration.LeaderboardItemConfiguration : null;
            if (isTier)
            {
                SetTier(data, configuration);
            }
            else
            {
                SetPlayer(data, profilePictureProvider, configuration);
            }
        }

        public void ShowRank(bool show)
        {
            _rankContainer.SafeSetActive(show);
        }

        public void OnListItemClick()
        {
        }

        /// <summary>
        /// Called before the row goes back to the pool.
        /// </summary>
        public void Reset()
        {
            _rankLabel.text = string.Empty;
            _scoreLabel.text = string.Empty;
            ResetNameAndProfilePicture();
        }

        private void SetTier(TournamentLeaderboardItemData data, TournamentUILeaderboardListItemConfiguration configuration)
        {
            _tierNameLabel.text = data.TierData.Name;
            // TierIndex is zero-based and the label adds one. For example, index 0 shows "1".
            _tierIndexLabel.text = (data.TierIndex + 1).ToString();

            string prizeText = GetPrizeText(data);
            bool hasPrize = !string.IsNullOrEmpty(prizeText);
            // Without a configuration, an empty prize string is shown as it is. There is no
            // NoPrizesMessage to fall back on.
            if (configuration == null)
            {
                _tierPrizeLabel.text = prizeText;
                return;
            }

            // An empty prize line, for example all gift amounts 0 and no theme name, falls back to
            // the configured NoPrizesMessage.
            _tierPrizeLabel.text = hasPrize ? prizeText : configuration.NoPrizesMessage;
            _tierPrizeLabel.color = configuration.PrizeTierTextColor;
            _tierBackground.color = configuration.TierBackgroundColor;
            // Tiers past the configured crown colours keep the prefab's colours.
            if (configuration.TierCrownColors != null && data.TierIndex < configuration.TierCrownColors.Length)
            {
                _tierCrown.color = configuration.TierCrownColors[data.TierIndex];
            }
            if (configuration.TierCrownIndexTextColors != null && data.TierIndex < configuration.TierCrownIndexTextColors.Length)
            {
                _tierIndexLabel.color = configuration.TierCrownIndexTextColors[data.TierIndex];
            }
        }

        private void SetPlayer(TournamentLeaderboardItemData data, IProfilePictureProvider profilePictureProvider,
            TournamentUILeaderboardListItemConfiguration configuration)
        {
            LeaderboardPlayer player = data.PlayerData;
            SetupNameAndProfilePicture(player, profilePictureProvider);
            // Position is shown as stored, with nothing added to it, unlike the tier index.
            _rankLabel.text = player.Position.ToString();
            _scoreLabel.text = player.TournamentScore.GetCommaCurrency();
            // The rank is shown again on every player row, because ShowRank is public and may have
            // hidden it on this reused instance.
            ShowRank(true);

            if (configuration == null)
            {
                return;
            }

            Color textColor = data.IsCurrentPlayer ? configuration.CurrentPlayerTextColor : configuration.OtherPlayerTextColor;
            // Rank, score and name share one colour: CurrentPlayerTextColor on the local player's
            // row, OtherPlayerTextColor on every other row.
            _rankLabel.color = _scoreLabel.color = _profileName.color = textColor;
            // The highlight image is enabled only on the local player's row, while its colour is
            // set on every configured row.
            _playerBackground.enabled = data.IsCurrentPlayer;
            _playerBackground.color = configuration.CurrentPlayerHighlightColor;
        }

        /// <summary>
        /// The tier's gifts, e.g. "5,000 Keys + 10 Premium", then the theme name if any.
        /// </summary>
        private static string GetPrizeText(TournamentLeaderboardItemData data)
        {
            // Theme gifts are skipped here because the theme is appended by name from ThemeName.
            // Gifts with an amount of 0 or less are dropped.
            var parts = new List<string>();
            if (data.TierData.GiftValuablesAmount != null)
            {
                foreach (var gift in data.TierData.GiftValuablesAmount)
                {
                    if (gift.Valuable != GiftingValuablesType.Theme && gift.Amount > 0f)
                    {
                        // The long cast truncates fractional amounts, so 2.9 becomes 2. The
                        // valuable's enum name follows the number.
                        parts.Add(((long)gift.Amount).GetCommaCurrency() + " " + gift.Valuable);
                    }
                }
            }
            if (!string.IsNullOrEmpty(data.ThemeName))
            {
                parts.Add(data.ThemeName);
            }
            // With no parts this returns an empty string, which SetTier treats as no prize.
            return string.Join(PRIZE_SEPARATOR, parts.ToArray());
        }
    }
}
