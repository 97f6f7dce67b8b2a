/*
 * Name-only AvatarChange event; yields no MixPanel or Jdp dictionary.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsAvatarChangeEvent : BaseBKNonMixPanelEvent
    {
        public BKAnalyticsAvatarChangeEvent()
        : base("AvatarChange")
        {
        }
    }
}
