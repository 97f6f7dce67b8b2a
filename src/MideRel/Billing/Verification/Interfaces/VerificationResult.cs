using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.Verification.Interfaces
{
	/// <summary>
	/// A receipt check: VerificationSuccess, VerificationFailed (receipt refused) or
	/// VerificationError (could not check).
	/// </summary>
	public class VerificationResult
	{
		public VerificationResult(TransactionProduct transactionProduct, PurchaseProgressStateType status, string errorMessage)
		{
			TransactionProduct = transactionProduct;
			Status = status;
			ErrorMessage = errorMessage;
		}

		public TransactionProduct TransactionProduct { get; private set; }
		public PurchaseProgressStateType Status { get; private set; }
		public string ErrorMessage { get; private set; }
	}
}
