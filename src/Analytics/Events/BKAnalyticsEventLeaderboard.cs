/*
 * Records a leaderboard view as Leaderboard with the user's place in the friends, global and
 * regional rankings.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLeaderboard : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLeaderboard(int placeInFriendLeaderboard, int placeInGlobalLeaderboard, int placeInRegionalLeaderboard) : base("Leaderboard")
        {
            UserPlaceInFriendsLeaderboard = placeInFriendLeaderboard;
            UserPlaceInGlobalLeaderboard = placeInGlobalLeaderboard;
            UserPlaceInRegionalLeaderboard = placeInRegionalLeaderboard;
        }

        /// <summary>
        /// Each place declares 0 as its default value through DefaultValueAttribute, the same
        /// marker used on the optional fields of the other events.
        /// </summary>
        [DefaultValue(0)]
        public int UserPlaceInFriendsLeaderboard { get; private set; }

        [DefaultValue(0)]
        public int UserPlaceInGlobalLeaderboard { get; private set; }

        [DefaultValue(0)]
        public int UserPlaceInRegionalLeaderboard { get; private set; }
    }
}
