/*
 * Mediator for a building quest bubble that the player can buy while short of keys, by paying the
 * shortfall in gems. Once registered, RecalculatePrice runs whenever player data changes or the
 * view finishes setup. It shows keys capped at what the player holds, raises gems by the
 * missing-gem amount from the login settings model, and sends the key ratio to the view's fill. On
 * a buy click, it takes the normal purchase path when keys suffice; otherwise it sends an upgrade
 * request with a gem delta, or opens the out-of-gems popup.
 */
using BoardKings.Building;
namespace BoardKings.Quests
{
    using BoardKings.Building.Signals;
    using BoardKings.Economy;
    using BoardKings.GUI.Popup;
    using BoardKings.GUI.Popup.Signals;
    using BoardKings.GUI.Shop.Communication.Signals;
    using BoardKings.LoginSettings;
    using BoardKings.Player.Signals;
    using UnityEngine;

    public abstract class BaseCanAlmostAffordBuildingQuestMediator : BaseBuildingQuestMediator
    {
        #region Members
        protected abstract CanAlmostAffordBuildingQuestView CanAlmostAffordBuildingQuestView { get; }
        #endregion

        /// <summary>
        /// Shows the player's resources against the quest's own price; RecalculatePrice writes a
        /// gem-adjusted price to the same display.
        /// </summary>
        protected override void UpdateViewAffordability()
        {
            CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(ResourcesModel.GetPlayerResourcesClone());
        }

        /// <summary>
        /// Every upgrade counts as affordable here, because a key shortfall is covered with gems at
        /// purchase time.
        /// </summary>
        protected override bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
        {
            return true;
        }

        public override void OnRegister()
        {
            base.OnRegister();
            PlayerDataChangedSignal.AddListener(OnPlayerdataChanged);
            // Recalculating on SetupFinished makes the shown price match the quest data the view
            // was just set up with.
            CanAlmostAffordBuildingQuestView.SetupFinished.AddListener(RecalculatePrice); 
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(OnPlayerdataChanged);
            CanAlmostAffordBuildingQuestView.SetupFinished.RemoveListener(RecalculatePrice);    
            base.OnRemove();
        }

        private void OnPlayerdataChanged()
        {
            RecalculatePrice();
        }

        protected void RecalculatePrice()
        {
            BuildingUpgradeData data = CanAlmostAffordBuildingQuestView.QuestData?.UpgradeData;

            if (data == null)
            {
                return;
            }

            BKResource initialPrice = data.Price;
            BKResource visualPrice = initialPrice;
            BKResource playerResources = ResourcesModel.GetPlayerResourcesClone();

            // Example: the price is 100 keys and the player holds 70, so missingKeys is 30. Zero
            // or less means the keys are enough.
            var missingKeys = initialPrice.Keys - playerResources.Keys;

            // With enough keys, or with no full gem price to convert from, the real resources are
            // shown and the fill is drawn full.
            if (missingKeys <= 0 || !data.FullGemPrice.HasValue)
            {
                CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(
                        playerResources);
                CanAlmostAffordBuildingQuestView.SetAffordabilityRatio(1.0f);
                return;
            }

            if (LoginSettingsModel == null)
            {
                return;
            }

            var missingGems = LoginSettingsModel.GetMissingGems(
                playerResources.Keys, initialPrice.Keys, data.FullGemPrice.Value.PremiumCurrency);

            // This equals the player's own key count, 70 in the example, so the shown key cost
            // never exceeds what is held.
            visualPrice.Keys = initialPrice.Keys - missingKeys;
            visualPrice.PremiumCurrency = visualPrice.PremiumCurrency + missingGems;

            CanAlmostAffordBuildingQuestView.UpdateAvailableFunds(visualPrice, playerResources);
            // The float cast avoids integer division: 70 / 100 gives 0.7 rather than 0.
            CanAlmostAffordBuildingQuestView.SetAffordabilityRatio((float)playerResources.Keys / initialPrice.Keys);
        }

        protected override void OnRequestQuestBuyClick()
        {
            if (MediatedBaseBuildingQuestView.QuestData == null)
            {
                return;
            }

            // If the player can pay the full price, or there is no gem price to fill the gap with,
            // the normal purchase path is taken.
            if (ResourcesModel.CanPlayerAffordResource(CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.Price)
                || !CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.FullGemPrice.HasValue)
            {
                base.OnRequestQuestBuyClick();
                return;
            }
            
            int missingGems = LoginSettingsModel.GetMissingGems(
                ResourcesModel.Keys, 
                CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.Price.Keys, 
                CanAlmostAffordBuildingQuestView.QuestData.UpgradeData.FullGemPrice.Value.PremiumCurrency);
            
            // The visual price sent with the request spends all the player's keys plus the missing
            // gems.
            if (ResourcesModel.PremiumCurrency >= missingGems)
            {
                BKResource purchasedGemDelta = new BKResource
                {
                    Keys = ResourcesModel.Keys,
                    PremiumCurrency = missingGems
                };

                RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext()
                {
                    QuestData = MediatedBaseBuildingQuestView.QuestData.UpgradeData,
                    VisualPrice = purchasedGemDelta,
                    IsFromQuestMenu = false
                });
            }
            else
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.Board, PopupPriorityType.Critical));
            }
        }
    }
}
