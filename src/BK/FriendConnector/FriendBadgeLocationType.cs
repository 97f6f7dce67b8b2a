/*
 * Two places a friend badge shows: MainHUD or Sidepanel.
 */
namespace BK.FriendConnector
{
    public enum FriendBadgeLocationType
    {
        MainHUD,
        Sidepanel,
    }
}
