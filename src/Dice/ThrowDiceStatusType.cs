/*
 * Outcomes of a dice throw request: not enough rolls, cancelled, or player moving.
 */
namespace BoardKings.Dice
{
    public enum ThrowDiceStatusType
    {
        NotEnoughRolls,
        Cancelled,
        PlayerMoving
    }
}
