/*
 * Reports purchase requests to analytics, with a source type, and records the purchase trigger.
 */
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;

namespace BoardKings.Billing.Analytics
{
    public interface IBillingAnalyticsReporter
    {
        void OnRequestItemPurchase(ItemsBundle bundle, PurchaseItemSourceType sourceType);
        void SetPurchaseEventTrigger(PurchaseTriggerType purchaseTriggerType);
    }
}
