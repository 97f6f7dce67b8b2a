/*
 * Serializable sale settings: optional start and end times stored as longs, a timer visibility
 * flag, an enabled flag and a sale ID.
 */
using System;
using BoardKings.Timing;

namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    [Serializable]
    public class SaleSettings
    {
        public long? SaleStartTime { get; set; }

        public long? SaleEndTime { get; set; }

        public bool ShowSaleTimer { get; set; }

        public bool SaleEnabled { get; set; }

        public string SaleID { get; set; }
    }
}
