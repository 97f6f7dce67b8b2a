/*
 * Serializable styling for tournament leaderboard rows: highlight and text colors for the current
 * player and for others, tier and prize colors, color arrays for tier crowns, and a multi-line
 * message for when there are no prizes.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUILeaderboardListItemConfiguration
    {
        public Color CurrentPlayerHighlightColor;
        public Color CurrentPlayerTextColor;
        public Color OtherPlayerTextColor;
        public Color TierBackgroundColor;
        public Color PrizeTierTextColor;

        [Header("Crown Colors")]
        public Color[] TierCrownColors;
        public Color[] TierCrownOutlineColors;
        public Color[] TierCrownTextColors;
        public Color[] TierCrownIndexTextColors;

        [Header("Messages")]
        [TextArea]
        public string NoPrizesMessage;
    }
}
