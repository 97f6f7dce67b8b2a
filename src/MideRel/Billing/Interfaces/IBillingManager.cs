/*
 * Billing front end contract: Initialize takes the receipt verifier, the store engine and a
 * completion callback. UpdateProductList and PurchaseProduct take no callback, so their results
 * can reach callers only through the two events.
 */
using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.Verification.Interfaces;

namespace MideRel.Billing.Interfaces
{
	public interface IBillingManager
	{
		event Action<PurchaseProgressEventArgs> ProductProgressUpdatedEvent;
		event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;

		void Initialize(IVerifier verifier, Action<BillingInitializedEventArgs> callback, IBillingEngine billingEngine);
		void UpdateProductList(List<string> productIds);
		void PurchaseProduct(PurchaseRequest purchaseRequest);
	}
}
