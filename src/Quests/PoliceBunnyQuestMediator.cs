/*
 * Mediates the police refresh offer bubble. If the player has enough gems, a buy click asks the
 * game server to buy the offer. An OK response updates resources and the offer price, dispatches
 * the new cop positions, hides the view and records analytics. If gems are short, an OutOfGems
 * popup is shown. A change to the offer settings shows or hides the view depending on whether the
 * offer price is negative.
 */
using System;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Path.Data;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Quests
{
	public class PoliceBunnyQuestMediator : BaseBunnyQuestMediator
	{
		[Inject]
		public PoliceBunnyQuestView MediatedView { get; private set; }

		[Inject]
		public PoliceRefreshOfferSettingsChangedSignal PoliceRefreshOfferSettingsChangedSignal { get; set; }
		
		[Inject]
		public LoginContext LoginContext { get; private set; }
		
		[Inject]
		public IGameServerMediatorService GameServerMediator { get; set; }
		
		[Inject]
		public PoliceRefreshOfferPurchasedSignal PoliceRefreshOfferPurchasedSignal { get; set; }
		
		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }
		
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }
		
		[Inject]
		public IBKAnalyticsManager AnalyticsManager { get; private set; }
		
		[Inject]
		public IBoardModel BoardModel { get; private set; }
		
		[Inject]
		public ILocalPlayerPoliceModel PoliceModel { get; private set; }
		
		private const string OFFER_PURCHASE_ERROR = "Couldn't complete police refresh offer purchase";
		
		public override BaseBunnyQuestView MediatedBunnyQuestView
		{
			get
			{
				return MediatedView;
			}
		}
		
		public override void OnRegister()
		{
			base.OnRegister();
			// The listener added here is removed in OnRemove, so the two calls stay paired.
			PoliceRefreshOfferSettingsChangedSignal.AddListener(OnOfferSettingsChanged);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			PoliceRefreshOfferSettingsChangedSignal.RemoveListener(OnOfferSettingsChanged);
		}

		protected override void OnRequestQuestBuyClick()
		{
			if (CanAffordQuest())
			{
				GameServerMediator.BuyPoliceRefreshOffer(PoliceModel.PoliceRefreshOfferPrice).Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						// Analytics run before the price is replaced from the response, so the
						// event records the price that was sent in the purchase request.
						SendPoliceRefreshOfferAcceptedAnalytics(PoliceModel.PoliceRefreshOfferPrice);
						ResourcesModel.SetPlayerResources(response.CurrentResources);
            			// The local offer price is replaced only when the response carries one.
            			if (response.CopOfferPrice != null)
            			{
            				PoliceModel.PoliceRefreshOfferPrice = (int)response.CopOfferPrice;
            			}
						
						PoliceRefreshOfferPurchasedSignal.Dispatch(response.CopsPositions);

						MediatedView.gameObject.SetActive(false);
						AnalyticsManager.SessionStatistics.TotalGemsUsedRefreshPolice = PoliceModel.PoliceRefreshOfferPrice;

						// The promise resolves on an OK status; any other status logs an error and
						// returns a rejected promise with the same message.
						return RSG.Promise.Resolved();
					}
					
					Debug.LogError(OFFER_PURCHASE_ERROR, this);
						
					return RSG.Promise.Rejected(new Exception(OFFER_PURCHASE_ERROR));
				});
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, 
					PurchaseTriggerType.OutOfGems, 
					PopupPriorityType.Critical));
			}
		}

		private void SendPoliceRefreshOfferAcceptedAnalytics(int? policeRefreshPrice)
		{
			var currentAnalyticsData = new BKAnalyticsEventPoliceRefreshAccepted();
			// Counts cops on tiles with no risk, and at-risk tiles without a cop. A count of zero
			// is sent as null, so no cops on regular tiles leaves PoliceOnRegular null.
			var policeOnRegularCount = BoardModel.PathTiles.Count(tile =>
				tile.PathTile.RiskType == RiskType.None && tile.PathTile.HasCop);
			var tilesAtRiskCount =
				BoardModel.PathTiles.Count(tile => tile.PathTile.RiskType != RiskType.None && !tile.PathTile.HasCop);
			currentAnalyticsData.PoliceOnRegular = policeOnRegularCount == 0 ? (int?)null : policeOnRegularCount;
			currentAnalyticsData.TilesAtRisk = tilesAtRiskCount == 0 ? (int?)null : tilesAtRiskCount;
			currentAnalyticsData.PriceGems = policeRefreshPrice;
			
			AnalyticsManager.SendSessionEvent(currentAnalyticsData);
		}
		
		protected override bool CanAffordQuest()
		{
			// Affordability is checked against premium currency only, using the current offer
			// price.
			return ResourcesModel.CanPlayerAffordResource(new BKResource
			{
				PremiumCurrency = PoliceModel.PoliceRefreshOfferPrice
			});
		}

		protected override void UpdateViewAffordability()
		{
			MediatedView.UpdatePoliceRefreshOfferPrice(PoliceModel.PoliceRefreshOfferPrice);
		}

		private void OnOfferSettingsChanged()
		{
			// A negative price hides the offer. Zero or above shows it and updates the displayed
			// price first.
			var shouldActivateOffer = PoliceModel.PoliceRefreshOfferPrice >= 0;
			if (shouldActivateOffer)
			{
				MediatedView.UpdatePoliceRefreshOfferPrice(PoliceModel.PoliceRefreshOfferPrice);
			}

			GameObjectUtils.SafeSetActive(MediatedView.gameObject, shouldActivateOffer);
		}
	}
}
