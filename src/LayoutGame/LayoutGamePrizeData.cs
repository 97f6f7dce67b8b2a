using BoardKings.Cards;
using BoardKings.Economy;

namespace BoardKings.LayoutGame
{
    /// <summary>
    /// Prize is nullable, so a prize may carry a resource, card data, or neither.
    /// </summary>
    public class LayoutGamePrizeData
    {
        /// <summary>
        /// Optional, only intended for when the player is selecting a reward
        /// </summary>
        public int? SelectionIndex { get; set; }

        public BKResource? Prize { get; set; }

        public CardData CardData { get; set; }
    }
}
