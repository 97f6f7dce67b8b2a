/*
 * Records a session analytics event named Move_Layout, with TriggeredBy set to the source enum
 * member's name (Mayor_Quest gives "Mayor_Quest") and MultiplierAdded left null unless the caller
 * sets it.
 */
using BoardKings.Analytics.Events.Layouts;

namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutMoved : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutMoved(LayoutMovedSourceType sourceType) : base("Move_Layout") {
            TriggeredBy = sourceType.ToString();
        }

        public string TriggeredBy { get; set; }
        public bool? MultiplierAdded { get; set; }


        public enum LayoutMovedSourceType
        {
            Quest_Panel,
            Mayor_Quest,
        }

    }
}
