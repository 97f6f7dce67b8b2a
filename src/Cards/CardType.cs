/*
 * Kinds of card: resource rewards, dice, gatcha and cop, moves to named board spots, raining dice,
 * and bundles.
 */
namespace BoardKings.Cards
{
    public enum CardType
    {
        Cash,
        Keys,
        Energy,
        Premium,
        ThrowDice,
        Gatcha,
        Cop,
        MoveToGo,
        MoveToAirPort,
        MoveToPolice,
        MoveToSteal,
        MoveToOccupied,
        RainingDice,
        MoveToPiggy,
        JackpotBundle,
        UniqueBundle
    }
}
