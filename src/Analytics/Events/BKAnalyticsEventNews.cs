/*
 * Records a news view as News by copying six counters from NewsAnalyticParams: buildings
 * destroyed, damaged and occupied, the amount stolen, piggy broken, and duration.
 */
using System.ComponentModel;
using BoardKings.News;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventNews : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventNews(NewsAnalyticParams newsAnalyticParam) : base("News")
        {
            BuildingsDestroyed = newsAnalyticParam.BuildingsDestroyed;
            BuildingsDamaged = newsAnalyticParam.BuildingsDamaged;
            BuildingsOccupied = newsAnalyticParam.BuildingsOccupied;
            Stolen = newsAnalyticParam.Stolen;
            PiggyBroken = newsAnalyticParam.PiggyBroken;
            Duration = newsAnalyticParam.Duration;
        }

        [DefaultValue(0)]
        public int BuildingsDestroyed { get; private set; }

        [DefaultValue(0)]
        public int BuildingsDamaged { get; private set; }

        [DefaultValue(0)]
        public int BuildingsOccupied { get; private set; }

        /// <summary>
        /// Stolen and PiggyBroken are long, unlike the int building counts, so amounts above the
        /// int range are kept whole.
        /// </summary>
        [DefaultValue(0)]
        public long Stolen { get; private set; }

        [DefaultValue(0)]
        public long PiggyBroken { get; private set; }

        [DefaultValue(0)]
        public int Duration { get; private set; }
    }
}
