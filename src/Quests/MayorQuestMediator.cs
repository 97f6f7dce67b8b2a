/*
 * Mediates the mayor quest bubble. A buy click either requests a building upgrade or shows an
 * out-of-resources popup. UpdateViewAffordability refreshes the lock state and then the price.
 * UpdatePrice can work out a gem-adjusted price and keep it in _alternatePrice, and CanAffordQuest
 * and the upgrade request then use that price in place of the regular one.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;

namespace BoardKings.Quests
{
	public class MayorQuestMediator : BaseBunnyQuestMediator
	{
		[Inject]
		public MayorBunnyQuestView MediatedMayorQuestView { get; private set; }
		
		[Inject]
		public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }
		
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }
		
		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }
		
		[Inject]
		public IPlayerEngagementService EngagementService { get; private set; }
		
		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		/// <summary>
		/// Null means the regular upgrade price applies. It is set only when the upgrade is
		/// affordable with gems and a full gem price exists.
		/// </summary>
		private BKResource? _alternatePrice = null;
		
		public override BaseBunnyQuestView MediatedBunnyQuestView
		{
			get
			{
				return MediatedMayorQuestView;
			}
		}

		protected override void OnRequestQuestBuyClick()
		{
			// Clicks are ignored while the engagement service reports the player as engaged.
			if (EngagementService.IsPlayerEngaged)
			{
				return;
			}
			
			var upgradeData = MediatedMayorQuestView.UpgradeData;
			if (CanAffordQuest())
			{
				RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext()
				{
					QuestData = upgradeData,
					VisualPrice = _alternatePrice ?? upgradeData.Price,
					IsFromQuestMenu = false,
				});
			}
			else
			{
				// Players eligible for the gem filler get the sale variant of the out-of-resources
				// popup; all others get the plain one.
				var popupType = QuestModel.IsEligibleForGemFiller(upgradeData, ResourcesModel.GetPlayerResourcesClone())
					? PopupType.OutOfResourcesSale
					: PopupType.OutOfResources;
				
				ShowPopupSignal.Dispatch(new ShowPopupData(
					popupType,
					PurchaseTriggerType.Board,
					PopupPriorityType.Critical));
			}
		}

		protected override bool CanAffordQuest()
		{
			var upgradeData = MediatedMayorQuestView.UpgradeData;
			
			// Funds are checked only after progress has reached the target.
			var conditionsMet = upgradeData.TargetProgress <= upgradeData.CurrentProgress;
			if (!conditionsMet)
			{
				return false;
			}
			
			var availableFunds = ResourcesModel.GetPlayerResourcesClone();
			return availableFunds.CanAfford(_alternatePrice ?? upgradeData.Price);
		}

		protected override void UpdateViewAffordability()
		{
			MediatedMayorQuestView.UpdateViewAvailability(MediatedMayorQuestView.UpgradeData.CurrentProgress);
			UpdatePrice();
		}

		private void UpdatePrice()
		{
			var upgradeData = MediatedMayorQuestView.UpgradeData;
			if (upgradeData == null)
			{
				return;
			}
			
			var affordability = QuestModel.GetUpgradeAffordability(upgradeData);
			MediatedMayorQuestView.UpdateViewAffordability(affordability);
			var resources = ResourcesModel.GetPlayerResourcesClone();
			
			// Without gem affordability or a full gem price, the view shows the regular price and
			// the alternate price is cleared.
			if (affordability != BuildingAffordableType.AffordableWithGems || upgradeData.FullGemPrice == null)
			{
				MediatedMayorQuestView.UpdateAvailableFunds(resources);
				_alternatePrice = null;
				return;
			}

			var price = upgradeData.Price;
			// For example, a price of 10 keys against 4 owned gives 6 missing keys. The gem price
			// then asks for 4 keys and adds the missing-gem amount from the login settings to the
			// premium currency.
			var missingKeys = price.Keys - resources.Keys;
			var missingGems = LoginSettingsModel.GetMissingGems(resources.Keys, price.Keys, upgradeData.FullGemPrice.Value.PremiumCurrency);

			var gemPrice = price;
			gemPrice.Keys = price.Keys - missingKeys;
			gemPrice.PremiumCurrency = price.PremiumCurrency + missingGems;
			
			_alternatePrice = gemPrice;
			MediatedMayorQuestView.UpdateAvailableFunds(gemPrice, resources);
		}
	}
}
