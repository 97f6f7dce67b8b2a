/*
 * Server answer to a travel request. It holds the remote board, its path tiles, the board owner,
 * and the player's tile, dice and rounds state.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.Board.Data;
using BoardKings.Mingleboard;

namespace BoardKings.Mingleboard.Data
{
    public class ServerResponseGoToBoard : BaseServerResponse
    {
        public int TravelNumber { get; set; }

        public BoardData OtherPlayerBoard;
        
        public List<RemotePathTileData> RemoteBoardTileData { get; set; }
        
        public List<int> MingleQuestItemTiles { get; set; }

        public MinglePlayer OwnerPlayerData { get; set; }

        /// <summary>
        /// Stored into PlayerModel.CurrentOnBoardIndex on success.
        /// </summary>
        public byte CurrentTilePosition { get; set; }
        
        public byte CurrentDice { get; set; }

        public int BonusPercentages { get;set; }

        /// <summary>
        /// DoubleRoundsMediator shows its banner only when this value is greater than 1.
        /// </summary>
        public int RoundsCount { get; set; }
    }

    public class RemotePathTileData
    {
        public byte LinkedBuildingIndex { get; set; }

        public MingleTileType Type { get; set; }

        public BKResource BaseResources { get; set; }

        /// <summary>
        /// Nullable, so a tile may carry no bonus resources.
        /// </summary>
        public BKResource? BonusResources { get; set; }
    }
}
