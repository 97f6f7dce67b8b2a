/*
 * Box offer data extended with the purchased item's type and amount.
 */
using BoardKings.Economy;

namespace BoardKings.Gatcha
{
    public class GatchaData : BaseGatchaData
    {
        public long Amount { get; set; }

        public PurchaseItemType ItemType { get; set; }
    }
}
