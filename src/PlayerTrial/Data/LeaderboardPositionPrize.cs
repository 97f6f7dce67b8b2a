/*
 * Prize rule for leaderboard positions: a name, a position operator with two integer operands, and
 * a list of gifts whose valuable type is T.
 */
using System.Collections.Generic;
using BoardKings.Tournament.Data;

namespace BoardKings.PlayerTrial.Data
{
    public class LeaderboardPositionPrize<T>
    {
        public string Name { get; set; }
        public PositionOperatorType PositionOperator { get; set; }
        public int PositionOperatorValue1 { get; set; }
        public int PositionOperatorValue2 { get; set; }

        public List<ValuableGift<T>> GiftValuablesAmount { get; set; } 
    }
}
