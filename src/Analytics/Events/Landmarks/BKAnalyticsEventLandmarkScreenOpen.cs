/*
 * Landmark_Screen_Open session event recording what opened the screen, as the trigger enum's name.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkScreenOpen : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy { get; private set; }

        public BKAnalyticsEventLandmarkScreenOpen(BKAnalyticsLandmarkScreenOpenTriggerType triggeredBy)
        : base("Landmark_Screen_Open")
        {
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
