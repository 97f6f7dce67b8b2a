/*
 * Supplies the platform billing engine, building a new IAPBillingEngine on every call.
 */
using MideRel.Billing.Engines;
using MideRel.Billing.Engines.Interfaces;

namespace MideRel.Billing
{
	public class IAPBillingEngineFactory : IBillingEngineFactory
	{
		public IBillingEngine CreatePlatformBillingEngine()
		{
			return new IAPBillingEngine();
		}
	}
}
