/*
 * Vending machine entry event that hands only its name to the session event base.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEvenVendingMachineEnter : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEvenVendingMachineEnter() : base("Vending_Machine_Enter")
        {
        }
    }
}
