/*
 * Records a jailing as Jailed, with the travel and tile IDs, whether travel continued, the gem
 * price, and the kind of cop.
 */
using System.ComponentModel;
using BoardKings.Police;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventJailed : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int TravelId;

        [DefaultValue(0)]
        public int PathTileId;

        [DefaultValue(false)]
        public bool ContinuedTravel;

        [DefaultValue(0)]
        public int PriceGems;

        [DefaultValue(null)]
        public string PoliceType;

        public BKAnalyticsEventJailed(int travelId, int pathTileId, bool continuedTravel, int priceGems, CopType copType)
            : base("Jailed")
        {
            TravelId = travelId;
            PathTileId = pathTileId;
            ContinuedTravel = continuedTravel;
            PriceGems = priceGems;
            // Only LandmarkCop is named here; any other CopType leaves PoliceType null, which
            // matches its declared default.
            PoliceType = copType == CopType.LandmarkCop ? copType.ToString() : null;
        }
    }
}
