using System;
using System.Collections.Generic;
using MideRel.Billing.ProductObject;

namespace MideRel.Billing.Verification.Interfaces
{
	/// <summary>
	/// Checks receipts of bought products (the game's server does it).
	/// </summary>
	public interface IVerifier
	{
		void Verify(TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback);
		void VerifyMultiple(List<TransactionProduct> transactionProducts, Action<List<VerificationResult>> verificationCallback);
	}
}
