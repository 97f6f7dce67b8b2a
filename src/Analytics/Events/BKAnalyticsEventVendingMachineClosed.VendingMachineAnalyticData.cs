namespace BoardKings.Analytics.Events
{
    public partial class BKAnalyticsEventVendingMachineClosed
    {
        /// <summary>
        /// The counts gathered while the vending machine is open, for the close event.
        /// </summary>
        public class VendingMachineAnalyticData
        {
            public int AmountOfFreeBox;
            public int TotalItemsBought;
            public int TotalPriceGems;
            public int RefreshTimerOnOpen;
            public int AmountOfDiceUnlocked;

            public void Reset()
            {
                AmountOfFreeBox = 0;
                TotalItemsBought = 0;
                TotalPriceGems = 0;
                RefreshTimerOnOpen = 0;
                AmountOfDiceUnlocked = 0;
            }
        }
    }
}
