/*
 * The store engine's product list, or an error that comes with an empty list.
 */
using System.Collections.Generic;
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.BillingEventArgs
{
	public class ProductListUpdatedEventArgs
	{
		public ProductListUpdatedEventArgs(IList<StoreProductDetails> storeProductDetailList, string errorMessage = null)
		{
			// A null list becomes empty, as in the not-initialized answer, so
			// StoreProductDetailList is never null.
			StoreProductDetailList = storeProductDetailList ?? new List<StoreProductDetails>();
			ErrorMessage = errorMessage;
		}

		public IList<StoreProductDetails> StoreProductDetailList { get; private set; }
		public string ErrorMessage { get; private set; }

		public bool IsUpdatedSuccessfully
		{
			get { return string.IsNullOrEmpty(ErrorMessage); }
		}
	}
}
