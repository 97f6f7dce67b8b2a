/*
 * Event named Use_Gems_To_Get_Out_Of_Jail built on BaseBKNonMixPanelEvent, with no fields of its
 * own.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventUseGemsGetOutOfJail : BaseBKNonMixPanelEvent
    {
        public BKAnalyticsEventUseGemsGetOutOfJail() : base("Use_Gems_To_Get_Out_Of_Jail")
        {
        }
    }
}
