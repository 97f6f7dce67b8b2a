/*
 * Pre-login event Push_Notifications_State, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventPushNotificationsState : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventPushNotificationsState() : base("Push_Notifications_State") {}
    }
}
