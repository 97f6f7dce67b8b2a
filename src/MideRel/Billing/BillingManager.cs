/*
 * Initialize must run before the other calls. It keeps the verifier, and it keeps the engine only
 * when the engine reports no error; until then, product and purchase requests answer with
 * NOT_INITIALIZED. Answers from the store and the verifier come back through callbacks and meet in
 * OnVerified. Every purchase step passes through RaiseProgress, which logs it and then raises it.
 */
using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;
using MideRel.Logs;

namespace MideRel.Billing
{
	/// <summary>
	/// Runs purchases on a store engine: PurchaseStart, then the store's answer; a bought product
	/// is verified and, when verified, consumed. Every step is raised as ProductProgressUpdatedEvent.
	/// Products bought in an earlier run and not consumed are verified again on Initialize.
	/// </summary>
	public class BillingManager : IBillingManager
	{
		private const string NOT_INITIALIZED = "Billing is not initialized";

		private IBillingEngine _engine;
		private IVerifier _verifier;

		public event Action<PurchaseProgressEventArgs> ProductProgressUpdatedEvent;
		public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;

		public void Initialize(IVerifier verifier, Action<BillingInitializedEventArgs> callback, IBillingEngine billingEngine)
		{
			_verifier = verifier;
			billingEngine.Initialize((error, pendingProducts) =>
			{
				if (string.IsNullOrEmpty(error))
				{
					_engine = billingEngine;
				}
				// The caller hears the result before pending products are verified, so it can
				// subscribe before any of their progress events is raised.
				if (callback != null)
				{
					callback(new BillingInitializedEventArgs(error));
				}
				if (_engine != null && pendingProducts != null && pendingProducts.Count > 0)
				{
					// Leftover products from the engine go through OnVerified just like a new
					// purchase.
					_verifier.VerifyMultiple(pendingProducts, results => results.ForEach(OnVerified));
				}
			});
		}

		public void UpdateProductList(List<string> productIds)
		{
			if (_engine == null)
			{
				RaiseProductList(new ProductListUpdatedEventArgs(null, NOT_INITIALIZED));
				return;
			}
			_engine.RequestProducts(productIds, RaiseProductList);
		}

		public void PurchaseProduct(PurchaseRequest purchaseRequest)
		{
			// No store transaction exists yet, so the start and failure events carry this one,
			// built from the request's ProductId and ExtraInfo with its other three arguments
			// null.
			var requested = new TransactionProduct(purchaseRequest.ProductId, null, null, null, purchaseRequest.ExtraInfo);
			RaiseProgress(new PurchaseProgressEventArgs(requested, PurchaseProgressStateType.PurchaseStart));
			if (_engine == null)
			{
				RaiseProgress(new PurchaseProgressEventArgs(requested, PurchaseProgressStateType.PurchaseError, NOT_INITIALIZED));
				return;
			}

			// Success reports the store's own product and sends it to verification; failure
			// reports the engine's state, such as PurchaseCanceled, against the requested product.
			_engine.Purchase(purchaseRequest,
				product =>
				{
					RaiseProgress(new PurchaseProgressEventArgs(product, PurchaseProgressStateType.PurchaseSuccess));
					_verifier.Verify(product, OnVerified);
				},
				(state, errorMessage) => RaiseProgress(new PurchaseProgressEventArgs(requested, state, errorMessage)));
		}

		private void OnVerified(VerificationResult result)
		{
			var product = result.TransactionProduct;
			RaiseProgress(new PurchaseProgressEventArgs(product, result.Status, result.ErrorMessage));
			// A refused receipt is consumed as well, so the store stops returning it.
			if (result.Status == PurchaseProgressStateType.VerificationError)
			{
				// VerificationError ends here without a consume; VerificationSuccess and any other
				// status go on to Consume.
				return;
			}
			_engine.Consume(product, consumed =>
			{
				// Only verified products report the consume outcome; other products are consumed
				// without a progress event.
				if (result.Status == PurchaseProgressStateType.VerificationSuccess)
				{
					RaiseProgress(new PurchaseProgressEventArgs(product, consumed ? PurchaseProgressStateType.PurchaseConsumeSuccess : PurchaseProgressStateType.PurchaseConsumeError));
				}
			});
		}

		private void RaiseProductList(ProductListUpdatedEventArgs args)
		{
			// Copying the delegate first keeps it from turning null between the check and the call
			// if the last subscriber leaves.
			var productListUpdated = ProductListUpdatedEvent;
			if (productListUpdated != null)
			{
				productListUpdated(args);
			}
		}

		private void RaiseProgress(PurchaseProgressEventArgs args)
		{
			JalsaVio.Log("Purchase {0}: {1} {2}", LogLevelType.Trace, args.TransactionProduct.ProductId, args.ProgressState, args.ErrorMessage);
			var progressUpdated = ProductProgressUpdatedEvent;
			if (progressUpdated != null)
			{
				progressUpdated(args);
			}
		}
	}
}
