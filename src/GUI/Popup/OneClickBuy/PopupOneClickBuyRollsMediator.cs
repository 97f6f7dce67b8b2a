/*
 * Mediates the one-click buy rolls popup. On show it reads the ItemsBundle from the view's
 * OutOfRollsPopupContext and fills the view, or it closes the view when the context, items or
 * price are missing. Buy sets the purchase trigger, shows a loading overlay, sets _inPurchaceFlow
 * and dispatches a purchase request; the success and failure signals, listened to only while
 * enabled, remove the overlay and clear the flag. While the flag is set, back and close do
 * nothing. On success it plays resource fly-in effects, waits briefly, closes with a Buy report
 * and may start party mode.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Billing.Analytics;
using BoardKings.Economy;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.GUI.Popup.OneClickBuy
{
	public class PopupOneClickBuyRollsMediator : BasePopupMediator
	{
		/// <summary>
		/// Caps the number of flying items per resource: buying 50 rolls animates 20.
		/// </summary>
		private const int MAX_A_TO_B_ITEMS = 20;
		private const float DELAY_BEFORE_POPUP_CLOSE = 0.5f;
		
		[Inject]
		public PopupOneClickBuyRollsView MediatedPopupView { get; private set; }
		
		[Inject]
		public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; private set; }
		
		[Inject]
		public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; private set; }
		
		[Inject]
		public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }
		
		[Inject]
		public IOverlayManager LoadingOverlayManager { get; private set; }
		
		[Inject]
		public IBoardModel BoardModel { get; private set; }
		
		[Inject]
		public TrainSystem.ITrainSystemService TrainSystemService { get; private set; }
		
		[Inject]
		public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }
		
		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		
		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }
		
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		
		[Inject]
		public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }
		
		[Inject]
		public BoardKings.PartyMode.IPartyModeService PartyModeService { get; private set; } 

		/// <summary>
		/// Set from the buy click until the success or failure callback, and guards buy, back and
		/// close against repeats.
		/// </summary>
		private bool _inPurchaceFlow;

		private ItemsBundle _offeredRollsItemsBundle;

		/// <summary>
		/// Token returned by the overlay manager's Show; null means no overlay is up, which
		/// RemoveLoading relies on.
		/// </summary>
		private string _loadingOverlayToken;

		private int _offeredRollsAmount;

		protected override PopupType PopupType  => BoardKings.GUI.Popup.PopupType.OneClickBuyRolls;

		protected override PopupView MediatedBasePopupView => MediatedPopupView;

		/// <summary>
		/// Sends a transaction-specific opened event after the base handling.
		/// </summary>
		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);

			var analyticsEvent = new BKAnalyticsEventTransactionPopupOpened(PopupType);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		/// <summary>
		/// Purchase results are handled only while the mediator is enabled.
		/// </summary>
		public override void OnEnabled()
		{
			base.OnEnabled();
			PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);
			PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);
		}

		public override void OnDisabled()
		{
			PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);
			PostFailedItemPurchaseSignal.RemoveListener(OnFailedPurchase);
			base.OnDisabled();
		}

		public override void OnRegister()
		{
			base.OnRegister();
			MediatedPopupView.BuyClickedSignal.AddListener(OnBuyButtonClicked);
			MediatedPopupView.CloseClickedSignal.AddListener(OnCloseButtonClicked);
			MediatedPopupView.OnShow.AddListener(OnShowPopup);
		}

		public override void OnRemove()
		{
			MediatedPopupView.OnShow.RemoveListener(OnShowPopup);
			MediatedPopupView.BuyClickedSignal.RemoveListener(OnBuyButtonClicked);
			MediatedPopupView.CloseClickedSignal.RemoveListener(OnCloseButtonClicked);
			base.OnRemove();
		}

		protected override void OnBackClicked()
		{
			if (_inPurchaceFlow)
			{
				return;
			}

			// ReportClosed reads _offeredRollsItemsBundle, which SetUpPopup fills when the popup
			// is shown.
			ReportClosed(false);
			
			base.OnBackClicked();
		}

		private void ReportClosed(bool didPurchase)
		{
			PopupActionType actionType = didPurchase ? PopupActionType.Buy : PopupActionType.Cancel;
			var analyticsEvent = new BKAnalyticsEventTransactionPopupClosed(PopupType, actionType, _offeredRollsItemsBundle.Price, 
				_offeredRollsAmount, _offeredRollsItemsBundle.JellyPackageID);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount, string transactionId)
		{
			const float WAIT_TO_FINISH_COLLECT_TIME_IN_SECONDS = 0.5f;

			float delayBeforeFlow = 0;
			
			// With no purchased items the delay stays 0 and no fly-in effects are dispatched.
			if (!resources.IsNullOrEmpty())
			{
				delayBeforeFlow = WAIT_TO_FINISH_COLLECT_TIME_IN_SECONDS;
				foreach (var resource in resources)
				{
					// One effect per purchased resource, starting at the price label.
					ShopResourceBoughtSignalContext context = new ShopResourceBoughtSignalContext()
					{
					ResourceVisualAmount = Math.Min(resource.Amount, MAX_A_TO_B_ITEMS),
					WorldPosition = MediatedPopupView.PriceLabelPosition,
					Type = BKResourceUtils.GetResourceChangeTypeFromPurchaseItemType(resource.ItemType)
					};
					ShopResourceBoughtSignal.Dispatch(context);
				}				
			}

			// Player data is refreshed and the overlay removed right away; only the close waits
			// for the collect delay.
			PlayerDataChangedSignal.Dispatch();
			RemoveLoading();

			DelayedDispatcher.Dispatch(() =>
			{
				// The flag must be cleared first, because CloseAndReport returns early while it is
				// set.
				_inPurchaceFlow = false;
				CloseAndReport(true);
				//if player is playing own board and it is not a train then start party
				if (BoardModel.IsOwnBoard && !TrainSystemService.IsOnTrain)
				{
					PartyModeService.StartParty(bundle.JellyPackageID, transactionId);
				}

			}, delayBeforeFlow);
		}

		private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
		{
			// On failure the popup stays open, so the player can buy again or close it.
			RemoveLoading();
			_inPurchaceFlow = false;
		}

		private void OnCloseButtonClicked()
		{
			CloseAndReport(false);
		}

		private void CloseAndReport(bool didPurchase)
		{
			// Ignored while a purchase is pending.
			if (_inPurchaceFlow)
			{
				return;
			}

			ReportClosed(didPurchase);
			
			MediatedPopupView.Close();
		}

		private void SetUpPopup()
		{
			if (MediatedPopupView == null)
			{
				return;
			}

			// The cast below requires the context to be an OutOfRollsPopupContext, which is what
			// NotEnoughRollsCommand passes.
			if (MediatedPopupView.Context == null)
			{
				//popup has been shown without context - maybe because selling rolls bundle to a new, unconverted player?
				MediatedPopupView.Close();
				return;
			}

			_offeredRollsItemsBundle = ((OutOfRollsPopupContext)MediatedPopupView.Context).RollsBundle;

			BKResource offeredRollsResources = new BKResource();
			// Adds up the resources of every item in the bundle into one BKResource.
			foreach (PurchasedItem offeredRollsItem in _offeredRollsItemsBundle.Items)
			{
				offeredRollsResources += offeredRollsItem.ItemType.GetPurchasedItemResources(offeredRollsItem.Amount);
			}

			string price = _offeredRollsItemsBundle.FormattedPrice;

			if (offeredRollsResources.IsZero || price.IsNullOrEmpty())
			{
				MediatedPopupView.Close();
				return; //no items or no price -> can't show proper popup -> maybe it's because all data isn't loaded
			}

			MediatedPopupView.SetUpPopup(offeredRollsResources, price, _offeredRollsItemsBundle.PartyModeEnabled);
		}
		
		private void OnShowPopup(PopupView popupView)
		{
			SetUpPopup();
		}
		
		private void OnBuyButtonClicked()
		{
			if (_inPurchaceFlow)
			{
				return;
			}

			BillingAnalyticsReporter.SetPurchaseEventTrigger(PurchaseTriggerType.OneClickBuyRolls);
			StartPurchaseFlow();
			
			// StartPurchaseFlow runs first, so the flag and the overlay are in place before a
			// result signal can arrive.
			RequestItemPurchaseSignal.Dispatch(_offeredRollsItemsBundle, PurchaseItemSourceType.Popup);
		}

		private void RemoveLoading()
		{
			if (_loadingOverlayToken == null)
			{
				return;
			}
			
			LoadingOverlayManager.Hide(_loadingOverlayToken);
			_loadingOverlayToken = null;
		}

		private void StartPurchaseFlow()
		{
			// Show hands back the token that RemoveLoading later uses to hide this overlay.
			LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
			_inPurchaceFlow = true;
		}
	}
}
