/*
 * Session event reporting which kind of bunny changed, as the enum name, under an event name
 * chosen by the caller.
 */
namespace BoardKings.Analytics.Events
{
    public class BaseBKAnalyticsBunniesChangedEvent : BaseBKAnalyticsSessionEvent
    {
        public enum ChangedBunnyType
        {
            ProgressionBunny, 
            FriendshipBunny
        }

        public string BunnyType;

        public BaseBKAnalyticsBunniesChangedEvent(ChangedBunnyType bunnyType, string eventName)
        : base(eventName)
        {
            BunnyType = bunnyType.ToString();
        }
    }
}
