/*
 * Name-only First_Landmark_Bought event reported to Facebook and AppsFlyer, not MixPanel or Jdp.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventFirstLandmarkBought : BaseBKNonMixPanelEvent
    {
        public BKAnalyticsEventFirstLandmarkBought()
		: base("First_Landmark_Bought")
        {
            
        }
    }
}
