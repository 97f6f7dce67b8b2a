/*
 * Kinds of level-up; None is zero and so is the default value.
 */
namespace BoardKings.Analytics
{
    public enum LevelUpType
    {
        None,
        Rolls,
        Police,
        Gems,
        Coins
    }
}
