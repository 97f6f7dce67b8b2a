/*
 * Data holder for a vending machine's boxes, refresh delay, first-box price settings and machine
 * id.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.Gatcha
{
	public class VendingMachineState
	{
		public List<BaseGatchaData> VendingMachineBoxes
		{
			set;
			get;
		}

		/// <summary>
		/// A relative duration in ticks, not an absolute time.
		/// </summary>
		public long TicksToNextVendingMachineRefresh
		{
			set;
			get;
		}

		public bool IsFirstBoxPriceAllowed { get; set; }

		public string VendingMachineId { get; set; }

		public BKResource FirstBoxPrice { get; set; }
	}
}
