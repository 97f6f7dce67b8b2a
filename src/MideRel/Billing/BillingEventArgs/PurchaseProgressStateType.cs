namespace MideRel.Billing.BillingEventArgs
{
	/// <summary>
	/// Steps of a purchase: started, then canceled/failed, or bought, verified and consumed.
	/// </summary>
	public enum PurchaseProgressStateType
	{
		PurchaseStart,
		PurchaseCanceled,
		PurchaseError,
		PurchaseSuccess,
		VerificationSuccess,
		VerificationFailed,
		VerificationError,
		PurchaseConsumeSuccess,
		PurchaseConsumeError
	}
}
