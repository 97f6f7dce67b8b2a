/*
 * One step of a purchase as BillingManager raises it; ErrorMessage stays null unless the step
 * passes one.
 */
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.BillingEventArgs
{
	public class PurchaseProgressEventArgs
	{
		public PurchaseProgressEventArgs(TransactionProduct transactionProduct, PurchaseProgressStateType progressState, string errorMessage = null)
		{
			TransactionProduct = transactionProduct;
			ProgressState = progressState;
			ErrorMessage = errorMessage;
		}

		public TransactionProduct TransactionProduct { get; private set; }
		public PurchaseProgressStateType ProgressState { get; private set; }
		public string ErrorMessage { get; private set; }
	}
}
