/*
 * Vending machine exit event that stores the FreeItem flag passed to its constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEvenVendingMachineExit : BaseBKAnalyticsSessionEvent
    {
        public bool FreeItem;
        
        public BKAnalyticsEvenVendingMachineExit(bool freeItem) : base(
            "Vending_Machine_Exit")
        {
            FreeItem = freeItem;
        }
    }
}
