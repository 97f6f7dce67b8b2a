/*
 * Promise-based billing calls. Purchase takes a PurchaseRequest and resolves with a
 * TransactionProduct. Initialize also takes a verifier. Recovered transactions arrive through a
 * signal instead of a promise.
 */
using System.Collections.Generic;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.Billing
{
    public interface IBillingManagerPromiseWrapper
    {
        IPromise<TransactionProduct> Purchase(PurchaseRequest purchaseRequest);
        IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds, IVerifier verifier);
        Signal<TransactionProduct> OnRecoveredTransactionConsumed { get; }
    }
}
