/*
 * Records a collected fine amount as a Collect_Fine event, with 0 as the amount's declared
 * default.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventCollectFine : BaseBKAnalyticsSessionEvent
	{

		[DefaultValue(0)]
		public long Amount;

		public BKAnalyticsEventCollectFine(long amount) : base("Collect_Fine")
		{
			Amount = amount;
		}
	}
}
