/*
 * Holds the server's reply to a layout transition: the next board state, a new player tile, new
 * quests, score and level, an optional offer price, available prizes, dice results and the roll
 * count. The dice results are a list of bytes, and the tile position is a nullable byte that
 * converts implicitly to the int? that PrepareTransition accepts.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Board.Data;
using BoardKings.Building;

namespace BoardKings.Layouts
{
    public class ServerResponseLayoutTransition : BaseServerResponse
    {
        public BoardData BoardExpansionState
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the server sends no new tile position.
        /// </summary>
        public byte? NewPlayerTilePosition
        {
            get;
            set;
        }

        public List<BuildingUpgradeData> NewQuests
        {
            get;
            set;
        }

        public int Score
        {
            get;
            set;
        }

        public int PLevel
        {
            get;
            set;
        }

        public int? CopOfferPrice
        {
            get;
            set;
        }

        public List<Economy.BKResource> StartLayoutAvailablePrizes
        {
            get;
            set;
        }

        public List<byte> ThrowDiceResults
        {
            get;
            set;
        }

        public int NumberOfRolls
        {
            get;
            set;
        }
    }
}
