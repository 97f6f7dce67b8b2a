/*
 * Plain holder for one card's outcome: its type, gained resources, the dice-throw response it came
 * from, NewCopPosition and a skip flag.
 */
using BoardKings.Dice.Communication;
using BoardKings.Economy;

namespace BoardKings.Cards
{
    public class CardData
    {
        public CardType Type { get; set; }
        public BKResource GainedResources { get; set; }
        public ServerResponseDiceThrow ThrowResult { get; set; }
        public byte NewCopPosition { get; set; }
        public bool SkipCard { get; set; }
    }
}
