/*
 * Collects totals across a batch of news items: each news item type calls one Increase method from
 * its UpdateNewsAnalyticParam, and readers take the results from the properties. Duration is fixed
 * at construction; the counters start at zero and change only through these methods.
 */
namespace BoardKings.News
{
    public class NewsAnalyticParams
    {
        public NewsAnalyticParams(int duration)
        {
            Duration = duration;
        }
        #region Public Properties

        public int BuildingsDestroyed { get; private set; }

        public int BuildingsDamaged { get; private set; }

        public int BuildingsOccupied { get; private set; }

        public long Stolen { get; private set; }
        
        public long PiggyBroken { get; private set; }

        public int InviteAccepted { get; private set; }

        public int Duration { get; private set; }

        #endregion

        #region Public Methods

        public void IncreaseBuildingsDestroyed()
        {
            BuildingsDestroyed++;
        }

        public void IncreaseBuildingsDamaged()
        {
            BuildingsDamaged++;
        }

        public void IncreaseBuildingsOccupied()
        {
            BuildingsOccupied++;
        }

        /// <summary>
        /// Adds the amount instead of counting events, so steals of 500 and 300 give a total of
        /// 800.
        /// </summary>
        public void IncreaseBuildingsStolen(long amountStolen)
        {
            Stolen += amountStolen;
        }
        
        /// <summary>
        /// Sums piggy-bank amounts separately from Stolen, using the same add-the-amount rule.
        /// </summary>
        public void IncreaseBuildingsPiggyBroken(long amountStolen)
        {
            PiggyBroken += amountStolen;
        }

        /// <summary>
        /// Counts events: each accepted invite adds one, whatever reward it carried.
        /// </summary>
        public void IncreaseInviteAccepted()
        {
            InviteAccepted++;
        }

        #endregion
    }
}
