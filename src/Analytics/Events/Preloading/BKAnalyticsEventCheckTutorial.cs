/*
 * Pre-login event Check_Tutorial; TutorialWillStart stays false unless the caller sets it.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventCheckTutorial : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventCheckTutorial() : base("Check_Tutorial") { }

        public bool TutorialWillStart;
    }
}
