/*
 * Landmark_Remove_Screen_Open session event with no fields beyond the shared session snapshot.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkRemoveScreenOpen : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLandmarkRemoveScreenOpen()
		: base("Landmark_Remove_Screen_Open")
        {
            
        }
    }
}
