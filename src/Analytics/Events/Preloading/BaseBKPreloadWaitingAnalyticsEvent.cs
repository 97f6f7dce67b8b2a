/*
 * Base for the waiting pre-login events; it adds an IsWaiting flag that stays false until set.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public abstract class BaseBKPreloadWaitingAnalyticsEvent : BaseBKPreloadAnalyticsEvent
    {
        public bool IsWaiting;

        protected BaseBKPreloadWaitingAnalyticsEvent(string eventName) : base(eventName) {}
    }
}
