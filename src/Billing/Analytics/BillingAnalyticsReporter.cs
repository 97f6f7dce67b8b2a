/*
 * Turns billing progress events into in-app purchase analytics events, tagging each one with where
 * the purchase began, what triggered it and which shop bundle was bought. Callers record context
 * before a purchase. OnRequestItemPurchase stores the bundle and derives the scene from board and
 * jail state, and the trigger comes from SetPurchaseEventTrigger or from each OpenShopSignal. When
 * the billing manager reports PurchaseStart, that latest context is copied into a per-transaction
 * record keyed by the product's ExtraInfo, so later events for the same transaction keep it even
 * if another purchase is requested. Events without a record or bundle fall back to the Board scene
 * and to a bundle matched by vendor package id, and events that match no bundle are dropped.
 */
using RSG;
using Analytics.Events;
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player;
using BoardKings.Shop;
using BoardKings.Timing;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Extensions;
using MideRel.Logs;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Billing.Analytics
{
	/// <summary>
	/// Reports IAP progress events, with the scene, the trigger and the sold item type of the purchase.
	/// </summary>
	public class BillingAnalyticsReporter : IBillingAnalyticsReporter
	{
		#region Constants
		private const string ITEM_TYPE_GEMS               = "Gems";
		private const string ITEM_TYPE_BUNDLE             = "Bundle";
		#endregion Constants

		#region Private data
		/// <summary>
		/// Context of the most recent purchase request; it is overwritten on every request and
		/// copied into a transaction record only at PurchaseStart.
		/// </summary>
		private InAppEventSrcSceneType                      _latestPurchaseRequestSrcScene;
		private PurchaseTriggerType                         _latestPurchaseRequestTriggeredBy;
		private ItemsBundle                                 _latestPurchaseRequestBundle;
		private IPendingPromise _requestParametersCaptured;
		private class TransactionData
		{
			public InAppEventSrcSceneType SrcScene { get; set; }
			public PurchaseTriggerType    TriggeredBy { get; set; }
			public ItemsBundle            Bundle { get; set; }
		}
		/// <summary>
		/// Entries are added at PurchaseStart and this class never removes them, so each started
		/// transaction id keeps its record for the reporter's lifetime.
		/// </summary>
		private Dictionary<string, TransactionData> _transactionIdToTransactionData = new Dictionary<string, TransactionData>();
		#endregion Private data
		
		#region Dependencies
		[Inject] public IBillingManager BillingManager { get; private set; }
		[Inject] public IShopModel ShopModel { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public OpenShopSignal OpenShopSignal { get; private set; }
		[Inject] public IBoardModel boardModel { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IServerTimeTranslator ServerTimeTranslator { get; private set; }
		#endregion Dependencies

		#region Public methods
		/// <summary>
		/// Subscribes to billing progress events and shop-open signals; Deconstruct removes the
		/// same two handlers.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			BillingManager.ProductProgressUpdatedEvent += HandlePurchaseReport;
			OpenShopSignal.AddListener(OnOpenShopSignal);
		}

		[Deconstruct]
		public void Deconstruct()
		{
			BillingManager.ProductProgressUpdatedEvent -= HandlePurchaseReport;
			OpenShopSignal.RemoveListener(OnOpenShopSignal);
		}
		
		// Fire this method when the player has clicked to initiate an IAP transaction; bundle will be null when not
		// coming from a shop
		public void OnRequestItemPurchase(ItemsBundle bundle, PurchaseItemSourceType sourceType)
		{
			_latestPurchaseRequestBundle = bundle;
			// The scene follows where the player is: their own board gives Board, while another
			// board gives Jail when the player is jailed and Travel otherwise.
			if (!boardModel.IsOwnBoard)
			{
				if (PlayerModel.IsInJail)
				{
					_latestPurchaseRequestSrcScene = InAppEventSrcSceneType.Jail;
				}
				else
				{
					_latestPurchaseRequestSrcScene = InAppEventSrcSceneType.Travel;
				}
			}
			else
			{
				_latestPurchaseRequestSrcScene = InAppEventSrcSceneType.Board;
			}
		}

		public void SetPurchaseEventTrigger(PurchaseTriggerType purchaseTriggerType)
		{
			// OnOpenShopSignal also writes this field, so the last shop opening or explicit call
			// before PurchaseStart decides the trigger.
			_latestPurchaseRequestTriggeredBy = purchaseTriggerType;
		}
		#endregion Public methods
		
		#region Callbacks -> IAPAnalyticsReporter
		void OnOpenShopSignal(ShopOpenParameters shopOpenParameters)
		{
			SetPurchaseEventTrigger(shopOpenParameters.PurchaseTriggerType);
		}

		void HandlePurchaseReport(PurchaseProgressEventArgs purchaseEvent)
		{
    	    // Any progress state not mapped in GetInAppTypeValue produces no analytics event.
    	    InAppEventActionType eventState = GetInAppTypeValue(purchaseEvent.ProgressState);
    	    if (eventState == InAppEventActionType.Invalid)
    	    {
    	        return;
    	    }

			// ExtraInfo is the key that links all events of one transaction;
			// BKBillingManager.InternalVerify reads the same field as the server transaction id.
			string transactionId = purchaseEvent.TransactionProduct.ExtraInfo;
			if (purchaseEvent.ProgressState == PurchaseProgressStateType.PurchaseStart)
			{
				// Indexer assignment replaces any earlier record for a repeated transaction id
				// instead of throwing, as Add would.
				_transactionIdToTransactionData[transactionId] = new TransactionData
				{
					SrcScene    = _latestPurchaseRequestSrcScene,
					TriggeredBy = _latestPurchaseRequestTriggeredBy,
					Bundle      = _latestPurchaseRequestBundle};
			}
			TransactionData transactionData;
			_transactionIdToTransactionData.TryGetValue(transactionId, out transactionData);
			// With no record for this id, a blank context is used, with Board as the scene and the
			// default trigger value.
			if (transactionData == null)
			{
				transactionData = new TransactionData();
				transactionData.SrcScene = InAppEventSrcSceneType.Board;
			}
			if (transactionData.Bundle == null)
			{
				// attempt to lookup the specifics from the purchase event
				var purchasableItems = ShopModel.AllPurchasableItems;
				// The loop does not stop at the first match, so when several purchasable items
				// share the product id, the last one wins.
				for (int index = 0; index < purchasableItems.Count; ++index)
				{
					if (purchasableItems[index].VendorPackageID == purchaseEvent.TransactionProduct.ProductId)
					{
						transactionData.Bundle = purchasableItems[index];
					}
				}
				if (transactionData.Bundle == null)
				{
					// this event does not apply to us
					return;
				}
			}
			var bkEvent = CreateAnalyticsEvent(purchaseEvent, transactionData);
			BKAnalyticsManager.SendSessionEvent(bkEvent);
		}

		private BKAnalyticsInAppPurchaseEvent CreateAnalyticsEvent(PurchaseProgressEventArgs purchaseEvent, TransactionData transactionData)
		{
			var bundle = transactionData.Bundle;
			var product = purchaseEvent.TransactionProduct;
			// Empty error text is reported as null.
			var errorMessage = string.IsNullOrEmpty(purchaseEvent.ErrorMessage) ? null : purchaseEvent.ErrorMessage;
			// When the discount badge is off, the bonus amount fills the discount field; for
			// example, a bundle with the badge off and a bonus of 20 reports 20.
			int discountPercent = bundle.DisplayDiscountBadge ? bundle.DisplayDiscountPercent : bundle.DisplayBonusAmount;
			// Only multi-item bundles report an offer timer; single-item bundles report 0.
			int specialOfferTimer = bundle.Items.Count > 1 ? GetSpecialOfferTime() : 0;
			// Multi-item bundles report as Bundle with the Special_Offer trigger and no single
			// amount; single-item bundles report as Gems with the recorded trigger and the first
			// item's amount.
			return new BKAnalyticsInAppPurchaseEvent(
				discountPercent,
				null,
				product.ExtraInfo, 
				product.ProductId,
				errorMessage,
				transactionData.SrcScene,
				bundle.Items.Count > 1 ? null : (long?) bundle.FirstItem.Amount,
				GetInAppTypeValue(purchaseEvent.ProgressState),
				bundle.Price, 
				bundle.JellyPackageID,
				bundle.Items.Count > 1 ? PurchaseTriggerType.Special_Offer : transactionData.TriggeredBy,
				bundle.Items.Count > 1 ? ITEM_TYPE_BUNDLE : ITEM_TYPE_GEMS, 
				null,
				product.TransactionId,
				GetBundleContent(bundle),
				specialOfferTimer,
				bundle.PartyModeEnabled
			);
		}

		private int GetSpecialOfferTime()
		{
			if (ShopModel.SpecialOffer == null || !ShopModel.SpecialOffer.SpecialOfferShowTimer)
			{
				return 0;
			}
			// Returns the seconds between server time and the offer timer value, with the fraction
			// dropped by the int cast.
			return (int) ServerTimeTranslator.GetTimeSpanBetweenServerTimeAndParam(ShopModel.SpecialOffer.SpecialOfferTimer).TotalSeconds;
		}

		private Dictionary<PurchaseItemType, long> GetBundleContent(ItemsBundle bundle)
		{
		    // Sums amounts per item type; for example, two items of type X with 100 and 50 plus
		    // one item of type Y with 1 give X 150 and Y 1.
		    Dictionary<PurchaseItemType, long> accumulatedItems = bundle.Items.GroupBy(item => item.ItemType)
		        .ToDictionary(item => item.Key, item => item.Sum(itemSum => itemSum.Amount));
		    return accumulatedItems;
		}
		
		private static InAppEventActionType GetInAppTypeValue(PurchaseProgressStateType stateType)
		{
			// Four failure states all map to Fail; any state not listed returns Invalid, which
			// HandlePurchaseReport uses to skip the event.
			switch (stateType)
			{
				case PurchaseProgressStateType.PurchaseStart:
					return InAppEventActionType.Open;
				case PurchaseProgressStateType.VerificationSuccess:
					return InAppEventActionType.Approve;
				case PurchaseProgressStateType.PurchaseCanceled:
					return InAppEventActionType.Cancel;
				case PurchaseProgressStateType.PurchaseError:
				case PurchaseProgressStateType.VerificationError:
				case PurchaseProgressStateType.VerificationFailed:
				case PurchaseProgressStateType.PurchaseConsumeError:
					return InAppEventActionType.Fail;
			}
			return InAppEventActionType.Invalid;
		}
		#endregion Callbacks -> IAPAnalyticsReporter
	}
}
