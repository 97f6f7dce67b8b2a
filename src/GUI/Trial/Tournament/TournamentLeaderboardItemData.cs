using BoardKings.Player;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// One row of a trial leaderboard: a prize tier header (TierData, TierIndex, ThemeName) or a
    /// player (PlayerData, IsCurrentPlayer).
    /// </summary>
    public class TournamentLeaderboardItemData
    {
        public TournamentLeaderboardItemType ItemType { get; set; }
        public LeaderboardPositionPrize<GiftingValuablesType> TierData { get; set; }
        public int TierIndex { get; set; }
        /// <summary>
        /// Null when the tier's prize has no theme.
        /// </summary>
        public string ThemeName { get; set; }
        public LeaderboardPlayer PlayerData { get; set; }
        public bool IsCurrentPlayer { get; set; }
    }
}
