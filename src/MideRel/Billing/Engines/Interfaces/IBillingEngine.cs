using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.Engines.Interfaces
{
	/// <summary>
	/// A platform store. Initialize reports an error text or null, and the bought but not yet
	/// consumed products; a purchase answers with the bought product or a failed state and text.
	/// </summary>
	public interface IBillingEngine
	{
		void Initialize(Action<string, List<TransactionProduct>> callback);
		void RequestProducts(List<string> productIds, Action<ProductListUpdatedEventArgs> callback);
		void Purchase(PurchaseRequest purchaseRequest, Action<TransactionProduct> purchased, Action<PurchaseProgressStateType, string> failed);
		void Consume(TransactionProduct transactionProduct, Action<bool> callback);
	}
}
