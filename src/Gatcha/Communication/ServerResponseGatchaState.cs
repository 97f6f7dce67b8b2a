/*
 * Server reply describing the vending machine: its boxes, ticks until refresh, first box price and
 * whether that price applies.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Gatcha.Communication
{
    public class ServerResponseGatchaState : BaseServerResponse
    {
        public List<BaseGatchaData> VendingMachineBoxes { get; set; }
        public long TicksToNextVendingMachineRefresh { get; set; }
        public bool IsFirstBoxPriceAllowed { get; set; }
        public string VendingMachineId { get; set; }
        public BKResource FirstBoxPrice { get; set; }
    }
}
