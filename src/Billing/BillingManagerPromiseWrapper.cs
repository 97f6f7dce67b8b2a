/*
 * Adapts an event-driven billing manager to promises. Initialize starts the manager once, then
 * requests product details and resolves with them when the relayed product-list event reports
 * success. Purchase stores one pending promise per product id. OnProductPurchaseUpdated settles
 * that promise when progress reaches consume success or an abort state. A consumed purchase with
 * no stored promise goes out through OnRecoveredTransactionConsumed instead. PostConstruct must
 * run before any of this, since it wires the manager's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Services;
using MideRel.Billing;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Interfaces;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;
using MideRel.Logs;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.Billing
{
	public class BillingManagerPromiseWrapper : IBillingManagerPromiseWrapper
	{
		const string BILLING_INITIALIZE_CATCH_MESSAGE = "Billing did not initialize properly: {0}";

		[Inject]
		public IBillingManager BillingManager { get; private set; }

		[Inject]
		public IBillingEngineFactory BillingEngineFactory { get; private set; }

		IPromise _initializePromise;
		/// <summary>
		/// Relays ProductListUpdatedEvent so each Initialize call can attach a one-shot listener
		/// with AddOnce instead of a permanent event handler.
		/// </summary>
		readonly Signal<ProductListUpdatedEventArgs> _productListUpdatedWrapperSignal = new Signal<ProductListUpdatedEventArgs>();
		/// <summary>
		/// Pending purchase promises keyed by product id; an entry is removed as soon as its
		/// promise is resolved or rejected.
		/// </summary>
		readonly Dictionary<string, IPendingPromise<TransactionProduct>> _productIdToPurchasePromise = new Dictionary<string, IPendingPromise<TransactionProduct>>();
		Signal<TransactionProduct> _recoverySignal = new Signal<TransactionProduct>();

		[PostConstruct]
		public void PostConstruct()
		{
			BillingManager.ProductProgressUpdatedEvent += OnProductPurchaseUpdated;
			BillingManager.ProductListUpdatedEvent += _productListUpdatedWrapperSignal.Dispatch;
		}

		public void OnProductPurchaseUpdated(PurchaseProgressEventArgs purchaseProgress)
		{
			string productId = purchaseProgress.TransactionProduct.ProductId;
			IPendingPromise<TransactionProduct> promise = null;

			// A null id, or an id with no pending Purchase, leaves promise null; a success then
			// goes to the recovery signal and a failure is dropped.
			if (productId != null && _productIdToPurchasePromise.ContainsKey(productId))
			{
				promise = _productIdToPurchasePromise[productId];
			}

			// Only consume success and the aborted states settle a promise; any other progress
			// state is ignored here.
			if (purchaseProgress.ProgressState == PurchaseProgressStateType.PurchaseConsumeSuccess)
			{
				if (promise != null)
				{
					promise.Resolve(purchaseProgress.TransactionProduct);
					_productIdToPurchasePromise.Remove(productId);
				}
				else
				{
					_recoverySignal.Dispatch(purchaseProgress.TransactionProduct);
				}
			}
			else if (IsPurchaseAborted(purchaseProgress.ProgressState))
			{
				if (promise != null)
				{
					promise.Reject(new Exception(purchaseProgress.ErrorMessage));
					_productIdToPurchasePromise.Remove(productId);
				}
			}
		}

		public IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds, IVerifier verifier)
		{
			// Only the first call starts manager initialization, and only its verifier is used.
			// Later calls chain onto that same promise whatever its outcome, and each still sends
			// its own product-list request.
			if (_initializePromise == null)
			{
				_initializePromise = InitializeBillingManager(verifier, BillingEngineFactory.CreatePlatformBillingEngine());
			}

			return _initializePromise
				.Then(() => new Promise<IList<StoreProductDetails>>((resolver, rejecter) =>
				{
					// Attached before UpdateProductList so a result dispatched during that call is
					// still caught.
					_productListUpdatedWrapperSignal.AddOnce(listUpdatedResult =>
					{
						if (listUpdatedResult.IsUpdatedSuccessfully)
						{
							resolver(listUpdatedResult.StoreProductDetailList.ToList());
						}
						else
						{
							rejecter(new Exception(listUpdatedResult.ErrorMessage));
						}
					});

					BillingManager.UpdateProductList(packageIds.ToList());
				}))
				.Catch(exception =>
				{
					// Failures from either the manager initialization or the product-list request
					// end up logged here.
					JalsaVio.Log(string.Format(BILLING_INITIALIZE_CATCH_MESSAGE, exception),
								  LogLevelType.Error);
				});
		}

		public Signal<TransactionProduct> OnRecoveredTransactionConsumed
		{
			get { return _recoverySignal; }
		}

		IPromise InitializeBillingManager(IVerifier verifier, IBillingEngine billingEngine)
		{
			return new Promise((resolver, rejecter) => {
				BillingManager.Initialize(verifier, initResult => {
					if (initResult.IsInitializedSuccessfully)
					{
						resolver();
					}
					else
					{
						rejecter(new Exception(initResult.InitializationErrorMessage));
					}
				}, billingEngine);
			});
		}

        public IPromise<TransactionProduct> Purchase(PurchaseRequest purchaseRequest)
        {
            Promise<TransactionProduct> promise = new Promise<TransactionProduct>();
            // A second purchase of the same product id replaces the stored promise, so only the
            // newest one is settled by progress events.
            _productIdToPurchasePromise[purchaseRequest.ProductId] = promise;
            BillingManager.PurchaseProduct(purchaseRequest);
            return promise;
        }

		public bool IsPurchaseAborted(PurchaseProgressStateType type)
		{
			// These five states end a purchase in failure and reject its pending promise.
			return type == PurchaseProgressStateType.PurchaseError || 
				type == PurchaseProgressStateType.VerificationError || 
				type == PurchaseProgressStateType.VerificationFailed || 
				type == PurchaseProgressStateType.PurchaseConsumeError || 
				type == PurchaseProgressStateType.PurchaseCanceled;
		}
	}
}
