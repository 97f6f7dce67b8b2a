/*
 * The server's confirmation of a selected perk; nullable and list members are left null when that
 * part did not change.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;

namespace BoardKings.LevelUp.Communication
{
    /// <summary>
    /// After the player has selected the 'reward' for the level-up, the server confirms the reward.
    /// </summary>
    public class ServerResponseSelectUpgradePerk : BaseServerPlayerResourceResponse
    {
        /// <summary>
        /// When not null, the board is expanded, unless the perk is NewLayout.
        /// </summary>
        public BoardData BoardExpansionState { get; set; }
        public byte? NewPlayerTilePosition { get; set; }
        public List<BuildingUpgradeData> NewQuests { get; set; }
        public BuildingData NewBuildingData { get; set; }
        /// <summary>
        /// Identifies the upgraded building; both the score indication position and the building
        /// animation depend on it.
        /// </summary>
        public int? UpgradedBuildingIndex { get; set; }
        public List<byte> NewCopPositions { get; set; }
        public int? MaxEnergy { get; set; }
        public int? CopCapacity { get; set; }
        public int? PiggyBankLandCoinsCapacity { get; set; }
        public int? TownHallGemsCapacity { get; set; }
        /// <summary>
        /// The new total score, not a delta; the command subtracts the local score to get the
        /// indication amount.
        /// </summary>
        public int Score { get; set; }
        public int? CopOfferPrice { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }
        public int TargetLevel { get; set; }
        public BunniesVisualSettings BunniesVisualSettings { get; set; }
    }
}
