/*
 * Holds the server's answer to an attack throw: dice results, landing position and tile, building
 * damage, resources gained, jail fine, score change and quest item data. The constructor starts
 * with an empty DiceResults list and a null DoubleBonusFactor, whereas the regular throw response
 * defaults that factor to 2. ThrowResultsData reads DiceResults and GainedResources from this
 * type, and nullable properties mark sections the server may leave out.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using MideRel.Extensions;
using Random = UnityEngine.Random;

namespace BoardKings.Dice.Communication
{
    public class ServerResponseAttackThrowDice : BaseServerResponse, IDiceResultsServerResponse
    {
        /// <summary>
        /// DiceResults starts as an empty list rather than null, so it can be iterated even if it
        /// is never assigned.
        /// </summary>
        public ServerResponseAttackThrowDice()
        {
            DiceResults = new List<byte>();
            DoubleBonusFactor = null;
        }

        public List<BuildingUpgradeData> QuestList { get; set; }
        public BoardData OwnedBoardState { get; set; }
        public List<byte> DiceResults { get; set; }
        public byte NewPosition { get; set; }
        public MingleTileType? LandedTileType { get; set; }
        public BuildingDamageType? BuildingDamage { get; set; }
        /// <summary>
        /// ThrowResultsData uses this value as its landed tile bonus for attack throws.
        /// </summary>
        public BKResource GainedResources { get; set; }
        public BKResource JailFine { get; set; }
        public int BoardOwnerScoreDelta { get; set; }
        public int? DoubleBonusFactor { get; set; }
        
        /// <summary>
        /// List of quest item local tiles for current settlement
        /// </summary>
        public List<int> LocalQuestItemTiles { get; set; }
        
        /// <summary>
        /// List of quest item Mingle tiles for everyone
        /// </summary>
        public List<int> MingleQuestItemTiles { get; set; }

        public int? NewQuestItemBalance { get; set; }

        public BKResource? EndLayoutQuestPrice { get; set; }
    }
}
