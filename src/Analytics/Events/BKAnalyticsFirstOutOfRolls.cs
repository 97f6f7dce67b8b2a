/*
 * Out_Of_Rolls_First event built on BaseBKNonMixPanelEvent, with no fields of its own.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsFirstOutOfRolls : BaseBKNonMixPanelEvent
    {
        public BKAnalyticsFirstOutOfRolls() : base("Out_Of_Rolls_First")
        {
        }
    }
}
