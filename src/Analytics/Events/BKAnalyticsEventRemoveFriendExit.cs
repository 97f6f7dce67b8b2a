/*
 * Records the remove-friend popup closing with the remote user's ID, FB as the type for Facebook
 * users, and whether the friend was removed.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRemoveFriendExit : BaseBKAnalyticsSessionEvent
    {
        private const string REMOVED_FRIEND = "Removed";

        public BKAnalyticsEventRemoveFriendExit(string remoteUserID, RemoteUserTypes remoteUserType, bool didRemove)
            : base("Remove_Friends_Popup_Close")
        {
            RemoteUserID = remoteUserID;

            if (remoteUserType == RemoteUserTypes.Facebook)
            {
                RemoteUserType = "FB";
            }

            // ActionType is Removed only when the removal happened; otherwise it stays null.
            if (didRemove)
            {
                ActionType = REMOVED_FRIEND;
            }
        }

        public string RemoteUserID { get; private set; }
        public string RemoteUserType { get; private set; }

        public string ActionType { get; private set; }
    }
}
