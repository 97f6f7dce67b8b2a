/*
 * Initializes the store with package ids, resolving with product details. Purchase takes a vendor
 * id and a jelly id.
 */
using BoardKings.Billing;
using MideRel.Billing.ProductObject;
using RSG;
using System.Collections.Generic;

namespace BoardKings.Billing
{
    public interface IBKBillingManager
    {
        IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds);
        IPromise<PurchaseResult> Purchase(string vendorId, string jellyId);
    }
}
