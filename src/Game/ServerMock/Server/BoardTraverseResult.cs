/*
 * Holds the outcome of one simulated board move: the tile index reached, the summed resources, the
 * landing gain, the gain for each step, and the building type landed on. The + and - operators
 * build a fresh result from the index and the four TraverseResources counts only. StepsGain,
 * LandGain and LandedOnBuilding are left at their defaults in the combined result, so callers that
 * need them must read them from the operands.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Tutorial;

namespace BoardKings.Game.ServerMock.Server
{
    public class BoardTraverseResult
    {
        public byte CurrentOnBoardIndex;
        public BKResource TraverseResources;
        public BKResource LandGain;

        /// <summary>
        /// MockBoardTraverser adds one inner list per tile passed, in step order, each holding that
        /// step's gain; it starts empty, so a zero-step move leaves it empty.
        /// </summary>
        public List<List<BKResource>> StepsGain = new List<List<BKResource>>();

        public BuildingType LandedOnBuilding;

        public static BoardTraverseResult operator +(BoardTraverseResult a, BoardTraverseResult b)
        {
            BoardTraverseResult result = new BoardTraverseResult();

            // The sum is computed as int and then cast to byte, which wraps in the default
            // unchecked context: 250 + 10 gives 260, stored as 4.
            result.CurrentOnBoardIndex = (byte)(a.CurrentOnBoardIndex + b.CurrentOnBoardIndex);

            result.TraverseResources.Cash = a.TraverseResources.Cash + b.TraverseResources.Cash;
            result.TraverseResources.Energy = a.TraverseResources.Energy + b.TraverseResources.Energy;
            result.TraverseResources.Keys = a.TraverseResources.Keys + b.TraverseResources.Keys;
            result.TraverseResources.PremiumCurrency = a.TraverseResources.PremiumCurrency +
                                                       b.TraverseResources.PremiumCurrency;

            return result;
        }

        public static BoardTraverseResult operator -(BoardTraverseResult a, BoardTraverseResult b)
        {
            BoardTraverseResult result = new BoardTraverseResult();

            // Subtraction wraps the same way: 3 - 5 gives -2, stored as 254.
            result.CurrentOnBoardIndex = (byte)(a.CurrentOnBoardIndex - b.CurrentOnBoardIndex);

            result.TraverseResources.Cash = a.TraverseResources.Cash - b.TraverseResources.Cash;
            result.TraverseResources.Energy = a.TraverseResources.Energy - b.TraverseResources.Energy;
            result.TraverseResources.Keys = a.TraverseResources.Keys - b.TraverseResources.Keys;
            result.TraverseResources.PremiumCurrency = a.TraverseResources.PremiumCurrency -
                                                       b.TraverseResources.PremiumCurrency;

            return result;
        }
    }
}
