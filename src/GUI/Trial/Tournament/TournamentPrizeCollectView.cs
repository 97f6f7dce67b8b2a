/*
 * Fills the tournament result page. A non-null prize counts as a win: the confirm label then reads
 * CLAIM instead of OK, and the win flag is passed on to the prize setup. The player's picture,
 * details and score are set only when a player is given. The confirm button is made clickable on
 * every call.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.GUI.Challenge;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// The finished tournament's result page: the player's place and score, and the prize to collect if any.
    /// </summary>
    public class TournamentPrizeCollectView : BaseTrialPrizeCollectView
    {
        private const string CONFIRM_BUTTON_LOST_TEXT = "OK";
        private const string CONFIRM_BUTTON_WON_TEXT = "CLAIM";

        [SerializeField] private Text _confirmButtonLabel;

        public void SetUpView(LeaderboardPlayer player, TrialPrize prize, IProfilePictureProvider profilePictureProvider)
        {
            bool isWin = prize != null;
            SetConfirmButtonInteractable(true);
            // The label field is optional; without it, only the button state and the prize change.
            if (_confirmButtonLabel != null)
            {
                _confirmButtonLabel.text = isWin ? CONFIRM_BUTTON_WON_TEXT : CONFIRM_BUTTON_LOST_TEXT;
            }
            if (player != null)
            {
                SetPlayerInfo(profilePictureProvider, player);
                SetScore(player.TournamentScore);
            }
            SetUpPrize(prize, isWin);
        }
    }
}
