/*
 * Records an accepted police refresh. Its three nullable fields are set after construction and
 * stay null if the caller skips them.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceRefreshAccepted : BaseBKAnalyticsSessionEvent
    {
        public int? PoliceOnRegular;
        public int? TilesAtRisk;
        public int? PriceGems;

        public BKAnalyticsEventPoliceRefreshAccepted() : base("Police_Refresh_Accepted")
        {
        }
    }
}
