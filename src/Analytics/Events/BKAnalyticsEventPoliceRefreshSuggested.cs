/*
 * Records a suggested police refresh. Its three nullable fields are set after construction and
 * stay null if the caller skips them.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceRefreshSuggested : BaseBKAnalyticsSessionEvent
    {
        public int? PoliceOnRegular;
        public int? TilesAtRisk;
        public int? PriceGems;

        public BKAnalyticsEventPoliceRefreshSuggested() : base("Police_Refresh_Suggested")
        {
        }
    }
}
