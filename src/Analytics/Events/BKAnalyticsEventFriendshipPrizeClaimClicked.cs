/*
 * Builds the InviteFriends_ClaimPrize event from a friend-prize claim. It stores the claim index,
 * the item type as translated by AnalyticsUtils, the amount, and the player's FriendInviteRole.
 */
using BoardKings.Cards;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.LoginSettings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventFriendshipPrizeClaimClicked : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventFriendshipPrizeClaimClicked(int claimIndex, PurchaseItemType itemType, long itemAmount, FriendInviteRole playerRole) : base("InviteFriends_ClaimPrize")
        {
            ClaimNumber = claimIndex;
            ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(itemType);
            ItemAmount = itemAmount;
            // ToString gives the enum member name, so the role is recorded as text rather than as
            // its number.
            TypeOfClaim = playerRole.ToString();
        }

        public int ClaimNumber { get; private set; }
        public string ItemType { get; private set; }
        public long ItemAmount { get; private set; }
        public string TypeOfClaim { get; private set; }
    }
}
