using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.Engines
{
	/// <summary>
	/// Stand-in for the app store's in-app purchases (Unity IAP), which can't be had here: it opens with
	/// no pending purchases, lists no products, and every purchase comes back unpaid (canceled).
	/// </summary>
	public class IAPBillingEngine : IBillingEngine
	{
		private const string NOT_PAID = "The purchase was not paid";

		public void Initialize(Action<string, List<TransactionProduct>> callback)
		{
			if (callback != null)
			{
				callback(null, new List<TransactionProduct>());
			}
		}

		public void RequestProducts(List<string> productIds, Action<ProductListUpdatedEventArgs> callback)
		{
			if (callback != null)
			{
				callback(new ProductListUpdatedEventArgs(new List<StoreProductDetails>()));
			}
		}

		public void Purchase(PurchaseRequest purchaseRequest, Action<TransactionProduct> purchased, Action<PurchaseProgressStateType, string> failed)
		{
			if (failed != null)
			{
				failed(PurchaseProgressStateType.PurchaseCanceled, NOT_PAID);
			}
		}

		public void Consume(TransactionProduct transactionProduct, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(true);
			}
		}
	}
}
