/*
 * Kinds of upgrade quest, including gem-filler and new-tile variants.
 */
namespace BoardKings.Quests
{
    public enum UpgradeQuestType
    {
        DiscountQuest,
        TimerRecovery,
        GemsFiller,
        GemsFillerNewTile,
        NewTile
    }
}
