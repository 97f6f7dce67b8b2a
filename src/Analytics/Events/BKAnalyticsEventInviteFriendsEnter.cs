/*
 * Captures the invite-friends main screen state when it opens: what opened it, the pending request
 * and claim counts, the friend total, and optionally the next prize.
 */
using System.ComponentModel;
using BoardKings.Economy;

namespace BoardKings.Analytics.Events
{

    public class BKAnalyticsEventInviteFriendsEnter : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventInviteFriendsEnter(
            InviteSourceType triggerBy,
            int pendingRequests,
            int pendingClaims,
            int totalFriends,
            PurchaseItemType? nextItemType,
            long? nextItemAmount = null
            ) : base("InviteFriends_Main_Screen_Open")
        {
            TriggeredBy = triggerBy.ToString();
            PendingRequests = pendingRequests;
            PendingClaims = pendingClaims;
            TotalFriends = totalFriends;

            // The next prize is recorded only when its type is given. An amount passed without a
            // type is dropped, and a type passed without an amount leaves NextItemAmount null.
            if (nextItemType != null)
            {
                NextItemType = nextItemType.Value.ToString();
                NextItemAmount = nextItemAmount;
            }
        }

        public string TriggeredBy { get; private set; }

        [DefaultValue(0)]
        public int PendingRequests { get; private set; }

        [DefaultValue(0)]
        public int PendingClaims { get; private set; }

        public int TotalFriends { get; private set; }

        public string NextItemType { get; private set; }
        public long? NextItemAmount { get; private set; }
    }

}
