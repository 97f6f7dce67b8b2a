/*
 * Records a quick-recovery timer start as Timer_Start. The building ID is stored as BuildingTileId
 * and the timer time as TimerSet, along with the gem price.
 */
namespace BoardKings.Analytics.Events
{

    public class BKAnalyticsEventQuickRecoveryStartTimer : BaseBKAnalyticsSessionEvent
    {
        public int BuildingTileId;
        public int TimerSet;
        public int PriceGems;
        public BKAnalyticsEventQuickRecoveryStartTimer(int buildingId, int timerTime, int priceGems) : base("Timer_Start")
        {
            BuildingTileId = buildingId;
            TimerSet = timerTime;
            PriceGems = priceGems;
        }
    }
}
