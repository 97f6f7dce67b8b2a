/*
 * Explicit values run from 1 to 10, with LevelUp set apart at 999. Since 0 is unnamed, a default
 * value matches no perk, and the explicit numbers stay fixed if members are reordered.
 */
namespace BoardKings.LevelUp.Communication
{
    public enum UpgradePerkType
    {
        Expansion = 1,
        OneTimeResources = 2,
        IncreaseRollsCapacity = 3,
        IncreaseThGemsCapacity = 4,
        IncreaseCopCapacity = 5,
        IncreasePiggyBankCapacity = 6,
        Theme = 7,
        IncreaseLandmarkCapacity = 8,
        Bunnies = 9,
        NewLayout = 10,

        LevelUp = 999
    }
}
