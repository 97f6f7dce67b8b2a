/*
 * Records the remove-friend popup opening with the remote user's ID. RemoteUserType is set to FB
 * only for Facebook users and stays null for every other type.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRemoveFriendEnter : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventRemoveFriendEnter(string remoteUserID, RemoteUserTypes remoteUserType)
            : base("Remove_Friends_Popup_Open")
        {
            RemoteUserID = remoteUserID;

            if (remoteUserType == RemoteUserTypes.Facebook)
            {
                RemoteUserType = "FB";
            }
        }

        public string RemoteUserID { get; private set; }
        public string RemoteUserType { get; private set; }
    }
}
