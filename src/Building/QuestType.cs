/*
 * Byte-backed kinds of quest, from regular and expansion through new layout and release.
 */
namespace BoardKings.Building
{
    public enum QuestType : byte
    {
        Regular,
        Expansion,
        Repair,
        Dependency,
        QuickRecovery,
        QuickExpansion,
        CityUpgrade,
        NewLayout,
        Release
    }
}
