/*
 * Session analytics event named End_Quest_Appear, with no fields of its own.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestAppear : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutQuestAppear() : base("End_Quest_Appear") { }
    }
}
