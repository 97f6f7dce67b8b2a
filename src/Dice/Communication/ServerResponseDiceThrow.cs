/*
 * Describes the server's answer to a regular dice throw and defines ThrowResultsData.
 * ThrowResultsData keeps just the dice results, passby bonuses and landed tile bonus, built from
 * either a regular or an attack response. ResponseDiceThrowCommand reads many of these properties,
 * treating null or empty values as sections the server did not send. Public fields and properties
 * can be reassigned after construction, while ThrowResultsData keeps fixed references set in its
 * constructor.
 */
using System.Collections.Generic;
using System.Text;
using BK.FriendConnector;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Gatcha;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.LayoutGame;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Quests;

namespace BoardKings.Dice.Communication
{
    public class ServerResponseDiceThrow : BaseServerPlayerResourceResponse, IDiceResultsServerResponse
    {
        public LandingQuest LandingQuest;
        public CardData Card;

        public BasePlayer RandomDestination;

        /// <summary>
        /// Defaults: empty dice and passby bonus lists, and DoubleBonusFactor 2 unless it is set
        /// afterwards.
        /// </summary>
        public ServerResponseDiceThrow()
        {
            DiceResults = new List<byte>();
            PassbyBonuses = new List<List<BKResource>>();
            DoubleBonusFactor = 2;
        }

        public List<byte> DiceResults { get; set; }

        public byte NewPosition { get; set; }

        public byte? NewCopPosition { get; set; }

        public List<byte> NewCopPositions { get; set; }

        public List<RevengeListMinglePlayerEntry> RevengeList { get; set; }

        public BuildingType LandedBuilding { get; set; }

        public List<List<BKResource>> PassbyBonuses { get; set; }

        public BKResource LandedTileBonus { get; set; }

        public BKResource AvailableJailFine { get; set; }

        public BKResource LandmarkGainedResources { get; set; }

        public List<int> LocalQuestItemTiles { get; set; }

        public LayoutGameOperation LayoutGameOperation { get; set; }

        public int NumberOfCompletedMiniGames { get; set; }

        public List<BaseGatchaData> VendingMachineBoxes { get; set; }

        public long TicksToNextVendingMachineRefresh { get; set; }

        public string VendingMachineId { get; set; }

        public bool IsFirstBoxPriceAllowed { get; set; }

        public BKResource FirstBoxPrice { get; set; }

        public int? NewQuestItemBalance { get; set; }

        public BKResource? EndLayoutQuestPrice { get; set; }

        public MinglePlayer CarrotKingPlayer { get; set; }
        
        public int RollsToUnlockKing { get; set; }

        public byte[] CarrotKingSkins { get; set; }

        public int BoardOwnerScoreDelta { get; set; }

        /// <summary>
        /// ResponseDiceThrowCommand subtracts this only when PlayerMoveType is Regular.
        /// </summary>
        public int EnergyUsed { get; set; }

        public PlayerMoveType PlayerMoveType { get; set; }

        public BuildingUpgradeData[] NewQuests { get; set; }

        public List<FriendInvitePrize> ClaimableFriendsPrizes { get; set; }

        public List<FriendRequestData> FriendRequests { get; set; }

        public BKResource? RoundIncome { get; set; }

        public BKResource? MaxRoundIncome { get; set; }

        public int? DoubleBonusFactor { get; set; }
        
        /// <summary>
        /// Added to the current bunny count by ResponseDiceThrowCommand; null means no change.
        /// </summary>
        public byte? NumberOfNewBunnies { get; set; }
        
        public BunniesVisualSettings BunniesVisualSettings { get; set; }

        /// <summary>
        /// When null, ResponseDiceThrowCommand keeps the previously stored cop offer price.
        /// </summary>
        public int? CopOfferPrice { get; set; }

        /// <summary>
        /// Lists only the dice results. For example, [3, 5] gives "Results:[3] [5] " with a
        /// trailing space, and a null list gives just "Results:".
        /// </summary>
        public override string ToString()
        {
            var ret = new StringBuilder();
            ret.Append("Results:");
            if (DiceResults != null)
            {
                foreach (var result in DiceResults)
                {
                    ret.Append("[" + result + "] ");
                }
            }

            return ret.ToString();
        }
    }

    public class ThrowResultsData
    {
        /// <summary>
        /// Stores the given references as they are, so it shares its lists with the response it
        /// came from.
        /// </summary>
        public ThrowResultsData(List<byte> diceResults, List<List<BKResource>> passbyBonuses, BKResource landedTileBonus)
        {
            DiceResults = diceResults;
            PassbyBonuses = passbyBonuses;
            LandedTileBonus = landedTileBonus;
        }

        public ThrowResultsData(ServerResponseDiceThrow diceThrowResponse)
            : this(diceThrowResponse.DiceResults, diceThrowResponse.PassbyBonuses, diceThrowResponse.LandedTileBonus)
        { }

        /// <summary>
        /// Attack responses carry no passby bonuses, so PassbyBonuses is null here, and
        /// GainedResources is used as the landed tile bonus.
        /// </summary>
        public ThrowResultsData(ServerResponseAttackThrowDice attackThrowDiceResponse)
            : this(attackThrowDiceResponse.DiceResults, null, attackThrowDiceResponse.GainedResources)
        { }

        /// <summary>
        /// Private setters fix all three values once the constructor has run.
        /// </summary>
        public List<byte> DiceResults { get; private set; }
        public List<List<BKResource>> PassbyBonuses { get; private set; }
        public BKResource LandedTileBonus { get; private set; }
    }
}
