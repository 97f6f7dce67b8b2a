/*
 * Creates the billing engine for the current platform.
 */
using MideRel.Billing.Engines.Interfaces;

public interface IBillingEngineFactory
{
    IBillingEngine CreatePlatformBillingEngine();
}
