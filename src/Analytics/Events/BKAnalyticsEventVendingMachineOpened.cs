/*
 * VM_Open session event recording, as the enum name, what opened the vending machine.
 */
using BoardKings.Gatcha;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineOpened : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventVendingMachineOpened(OpenVendingMachineSourceType triggeredBy) : base("VM_Open")
        {
            TriggeredBy = triggeredBy.ToString();
        }

        public string TriggeredBy { get; private set; }

    }
}
