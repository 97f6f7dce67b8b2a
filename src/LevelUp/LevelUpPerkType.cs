/*
 * Nine perks numbered 0 to 8 by position; Expansion is the default.
 */
namespace BoardKings.LevelUp
{
    public enum LevelUpPerkType
    {
        Expansion,
        RollsCapacity,
        TownHallGemsCapacity,
        CopCapacity,
        PiggyCoinCapacity,
        ExtraRolls,
        ExtraGems,
        ExtraCoins,
        ExtraCops
    }
}
