/*
 * Keys for named colors: not enough Rss, and quest colors by quest kind.
 */
namespace BoardKings.Scriptables
{
    public enum BKColorType
    {
        NotEnoughRss,
        RegularQuestColor,
        ModifiedQuestColor,
        QuickExpansionQuestColor
    }
}
