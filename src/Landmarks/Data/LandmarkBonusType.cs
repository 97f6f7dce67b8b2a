/*
 * Eleven bonus types numbered 0 to 10 by position; Card and Cards are distinct members, 0 and 10.
 */
namespace BoardKings.Landmarks.Data
{
    public enum LandmarkBonusType
    {
        Card,
        LandCoins,
        LandEnergy,
        MoralBoost,
        DoubleBoost,
        RainingDice,
        ReducedStealTimer,
        CopGeneration,
        Tournament,
        ReducedRepairPrice,
        Cards
    }
}
