/*
 * Runs in-app purchases against the game server and acts as the billing verifier that validates
 * store receipts with that server. Purchase asks the server to open a transaction and saves the
 * returned id through LanviTor under a key built from the vendor package id. It then starts the
 * store purchase and returns the PurchaseResult that verification stored for that product.
 * Verification takes the transaction id from the product's ExtraInfo, or from the saved key when
 * ExtraInfo is empty, sends the receipt for validation, clears the saved key and records the
 * result per product id. Initialize registers this instance as the verifier with the billing
 * wrapper.
 */
using System.Collections.Generic;
using System.Linq;

using BoardKings.Billing.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Logs;

using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification;
using MideRel.Billing.Verification.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;

using RSG;

namespace BoardKings.Billing
{
	public class BKBillingManager : IVerifier, IBKBillingManager
	{
		/// <summary>
		/// For example, vendor package id "gems_small" gives the key
		/// "BKBillingManager.BackupInfraTransactionKey.gems_small"; there is one saved id per
		/// product, so a newer purchase of the same product replaces the older one.
		/// </summary>
		private const string BACKUP_INFRA_TRANSACTION_ID_KEY_FORMAT = "BKBillingManager.BackupInfraTransactionKey.{0}";

		[Inject] public IBillingManagerPromiseWrapper         BillingManager                    { get; private set; }
		[Inject] public IGameServerMediatorService            GameServerMediatorService         { get; set; }
		[Inject] public IResourcesModel                       ResourcesModel                    { get; set; }
		[Inject] public IBKLoggingService                     BKLoggingService                  { get; private set; }
		[Inject] public StartupSequenceCompleteSignal         StartupSequenceCompleteSignal     { get; set; }

		/// <summary>
		/// Keyed by store product id and written by InternalVerify whether or not the server
		/// answered OK; Purchase reads the entry after the store purchase resolves.
		/// </summary>
		private readonly Dictionary<string, PurchaseResult> _purchaseResults = new Dictionary<string, PurchaseResult>();

		private Promise _onStartupSequenceFinishedOnce = new Promise();
		
		public IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds)
		{
			return BillingManager.Initialize(packageIds, this);
		}

		public IPromise<PurchaseResult> Purchase(string vendorPackageID, string jellyPackageID)
		{	
			// Declared outside the chain so the Catch below can tell whether a server transaction
			// was opened; it stays null if the start request fails.
			string transactionId = null;
			
			return GameServerMediatorService.RequestStartIAPTransaction(jellyPackageID)
				.Then((startTransactionResponse) =>
				{
					transactionId = startTransactionResponse.TransactionId;
					var purchaseRequest = new PurchaseRequest(
					vendorPackageID, startTransactionResponse.TransactionId);
					// Saved so that verification can still find the transaction id when the store
					// product comes back without ExtraInfo.
					LanviTor.SaveString(GetBackupInfraTransactionIdKey(vendorPackageID), transactionId, false);
					return BillingManager.Purchase(purchaseRequest);
				})
				.Then((product => {
					// Relies on InternalVerify having stored a result for this product id; if none
					// exists, the dictionary indexer throws KeyNotFoundException, which reaches
					// the Catch.
					return _purchaseResults[product.ProductId];
			}))
			.Catch((exception) =>
			{
				BKLoggingService.Log(exception.ToString(), LogLevelType.Exception);
				// Only a transaction that the server actually opened is cancelled.
				if (!transactionId.IsNullOrEmpty())
				{
					GameServerMediatorService.RequestCancelIAPTransaction(transactionId);
				}
			});
		}

		public void Verify(TransactionProduct transactionProduct, System.Action<VerificationResult> verificationCallback)
		{
			// The callback runs only when InternalVerify resolves; a rejection is only logged.
			InternalVerify(transactionProduct)
				.Then((result) => verificationCallback.SafeInvoke(result))
				.Catch((exception) =>
				{
					BKLoggingService.Log(exception.ToString(), LogLevelType.Exception);
				});
		}

		public void VerifyMultiple(List<TransactionProduct> transactionProducts, System.Action<List<VerificationResult>> verificationCallback)
		{
			// Results keep the order of transactionProducts, and the callback runs once after
			// every product's verification has resolved.
			Promise<VerificationResult>.All(transactionProducts.Select(product => InternalVerify(product)).ToArray()).Then((results) => verificationCallback.SafeInvoke(results.ToList()))
				.Catch((exception) =>
				{
					BKLoggingService.Log(exception.ToString(), LogLevelType.Exception);
				});
		}

		private IPromise<VerificationResult> InternalVerify(TransactionProduct transactionProduct)
		{
			var promise = new Promise<VerificationResult>();

			var receiptData = transactionProduct.ReceiptData;
			var receiptSignature = transactionProduct.ReceiptSignature;
			var transactionId = transactionProduct.ExtraInfo;
			// Fallback for products that arrive without ExtraInfo; an empty string is used when
			// nothing was saved.
			if (string.IsNullOrEmpty(transactionId))
			{
				transactionId = LanviTor.Load(GetBackupInfraTransactionIdKey(transactionProduct.ProductId), string.Empty);
			}

			GameServerMediatorService.RequestValidateIAPTransaction(receiptData, transactionId, receiptSignature)
				.Then((validateResponse) =>
			{
				// The saved id is cleared only when the server responds, so a failed validation
				// request leaves it in place.
				LanviTor.DeleteKey(GetBackupInfraTransactionIdKey(transactionProduct.ProductId), false); //uncache the backup transaction id
				var result = new PurchaseResult
				{
					TransactionId = transactionId,
					UpdatedCurrentResources = validateResponse.CurrentResources,
					AddedResources = validateResponse.DeltaResources,
					NewPlayerState = validateResponse.StateFlags
				};
				_purchaseResults[transactionProduct.ProductId] = result;
				// Any status other than OK counts as VerificationFailed, while a request exception
				// becomes VerificationError below.
				var status = validateResponse.Result == ServerResponseStatusType.OK ?
					PurchaseProgressStateType.VerificationSuccess :
					PurchaseProgressStateType.VerificationFailed;
				promise.Resolve(new VerificationResult(transactionProduct, status, string.Empty));
			})
			.Catch(exception =>
			{
				// Request failures resolve the promise instead of rejecting it, so one failed
				// validation does not reject the Promise.All in VerifyMultiple.
				promise.Resolve(new VerificationResult(transactionProduct, PurchaseProgressStateType.VerificationError, exception.Message));
			});

			return promise;
		}

		private string GetBackupInfraTransactionIdKey(string vendorPackageId)
		{
			return string.Format(BACKUP_INFRA_TRANSACTION_ID_KEY_FORMAT, vendorPackageId);
		}

		private void CachePurchaseSuccessResultInSynchronousMode(TransactionProduct product)
		{
			var result = _purchaseResults[product.ProductId];
			// The resource change waits until _onStartupSequenceFinishedOnce is resolved; it
			// applies the added resources that verification stored for this product.
			_onStartupSequenceFinishedOnce.Then(() =>
			{
				ResourcesModel.ModifyResources(result.AddedResources);
			});
		}
	}
}
