/*
 * Collect_Box event built on the avatar data base class. The box, theme, item and avatar details
 * go to the base, and only the collect count is stored here, as Duplicates.
 */
using BoardKings.Economy;
using BoardKings.Gatcha;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineCollectBox : BaseBKAnalyticsAvatarData
    {
        public int Duplicates { get; private set; }

        public BKAnalyticsEventVendingMachineCollectBox(GatchaBoxType gatchaBoxType, bool isPersonalized,
            string themeId, int timesCollected, PurchaseItemType itemUtilityType, long itemUtilityAmount,
            BKAnalyticsAvatarData analyticsAvatarData) : base(
            "Collect_Box", gatchaBoxType, isPersonalized, themeId, itemUtilityType, itemUtilityAmount, analyticsAvatarData)
        {
            // The times-collected count passed in is stored under the name Duplicates.
            Duplicates = timesCollected;
        }
    }
}
