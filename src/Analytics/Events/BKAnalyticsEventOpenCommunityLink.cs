/*
 * Records a tap on a community link as Community, storing the CommunityLinkType member name in
 * Channel.
 */
using BoardKings.GUI.Settings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOpenCommunityLink : BaseBKAnalyticsSessionEvent
    {
        public string Channel;

        public BKAnalyticsEventOpenCommunityLink(CommunityLinkType communityLink) : base("Community")
        {
            Channel = communityLink.ToString();
        }
    }
}
