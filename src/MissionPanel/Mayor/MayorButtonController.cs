/*
 * Configures the mayor mission button for one MayorMissionState. It activates one of four button
 * objects (normal buy, gem filler, done or disabled) and fills in its text and price labels. Both
 * buy paths write a VisualPrice back into the mission data, holding the amounts that were
 * displayed. A price label switches to the not-enough color when the currency owned is below the
 * price shown.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.LoginSettings;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class MayorButtonController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _buyNormalButton;

        [SerializeField]
        private Text _buyNormalText;
        [SerializeField]
        private Text _buyNormalCoinsPriceText;
        [SerializeField]
        private GameObject _buyNormalCoinsTextHolder;
        [SerializeField]
        private Text _buyNormalGemsPriceText;
        [SerializeField]
        private GameObject _buyNormalGemsTextHolder;

        [SerializeField]
        private GameObject _buyWithGemFillerButton;

        [SerializeField]
        private Text _buyFillerOriginalPriceText;
        [SerializeField]
        private Text _buyFillerGemsPriceText;
        [SerializeField]
        private Text _buyFillerCoinsPriceText;
        [SerializeField]
        private GameObject _buyFillerCoinsPriceHolder;

        [SerializeField]
        private GameObject _doneButton;
        [SerializeField]
        private Text _doneText;

        [SerializeField]
        private GameObject _disabledButton;
        [SerializeField]
        private Text _disabledText;

        [SerializeField]
        protected Color _defaultPriceColor;
        [SerializeField]
        protected Color _defaultGemPriceColor;

        public void SetUp(BasicMissionData missionData, MayorMissionState state, string buttonText)
        {
            ShowHideButtons(state);

            switch (state)
            {
                case MayorMissionState.Disabled:
                    _disabledText.text = buttonText;
                    break;
                case MayorMissionState.Done:
                    _doneText.text = buttonText;
                    break;
                case MayorMissionState.BuyWithGems:
                case MayorMissionState.BuyWithCoins:
                    SetUpNormalBuy(missionData, state, buttonText);
                    break;
                case MayorMissionState.BuyWithGemFiller:
                    SetUpGemFillerBuy(missionData);
                    break;
            }
        }

        private void ShowHideButtons(MayorMissionState state)
        {
            // At most one button object is active per state; the Disabled state also deactivates
            // this controller's own GameObject, and any other state activates it.
            _buyNormalButton.SafeSetActive(state == MayorMissionState.BuyWithCoins || state == MayorMissionState.BuyWithGems);
            _buyWithGemFillerButton.SafeSetActive(state == MayorMissionState.BuyWithGemFiller);
            _doneButton.SafeSetActive(state == MayorMissionState.Done);

            bool isDisabled = state == MayorMissionState.Disabled;
            _disabledButton.SafeSetActive(isDisabled);
            gameObject.SafeSetActive(!isDisabled);
        }

        private void SetUpNormalBuy(BasicMissionData missionData, MayorMissionState state, string buttonText)
        {
            BKResource missionPrice = missionData.UpgradeData.Price;

            // The coins variant shows and records only the Keys amount of the price; the gems
            // variant only the premium amount.
            if (state == MayorMissionState.BuyWithCoins)
            {
                _buyNormalCoinsTextHolder.SafeSetActive(true);
                _buyNormalGemsTextHolder.SafeSetActive(false);

                SetUpPriceLabel(_buyNormalCoinsPriceText, missionData.UpgradeData.Price.Keys, missionData.PlayerResources.Keys, false);

                missionData.VisualPrice = new BKResource() { Keys = missionPrice.Keys };
            }
            else
            {
                _buyNormalGemsTextHolder.SafeSetActive(true);
                _buyNormalCoinsTextHolder.SafeSetActive(false);

                SetUpPriceLabel(_buyNormalGemsPriceText, missionData.UpgradeData.Price.PremiumCurrency, missionData.PlayerResources.PremiumCurrency, false);

                missionData.VisualPrice = new BKResource() { PremiumCurrency = missionPrice.PremiumCurrency };
            }
            _buyNormalText.text = buttonText;
        }

        private void SetUpGemFillerBuy(BasicMissionData missionData)
        {
            // The full Keys price is shown as the original price next to the filler offer.
            SetPrice(_buyFillerOriginalPriceText, missionData.UpgradeData.Price.Keys);

            BKResource playerResources = missionData.PlayerResources;
            // The coins part of the offer is hidden when the player owns no Keys.
            if (playerResources.Keys <= 0)
            {
                _buyFillerCoinsPriceHolder.gameObject.SafeSetActive(false);
            }
            else
            {
                _buyFillerCoinsPriceHolder.gameObject.SafeSetActive(true);
                SetPrice(_buyFillerCoinsPriceText, missionData.PlayerResources.Keys);
            }

            BuildingUpgradeData upgradeData = missionData.UpgradeData;
            long upgradeCost = upgradeData.Price.Keys;
            int gemsCost = upgradeData.FullGemPrice.Value.PremiumCurrency;
            long coins = playerResources.Keys;
            ILoginSettingsModel loginSettingsModel = missionData.LoginSettingsModel;
            // The login settings model works out how many gems cover the gap between the Keys
            // owned and the Keys cost, given the full gem price. The label is colored against the
            // premium currency owned.
            int missingGems = loginSettingsModel.GetMissingGems(coins, upgradeCost, gemsCost);
            SetUpPriceLabel(_buyFillerGemsPriceText, missingGems, playerResources.PremiumCurrency, true);

            // Records that the filler spends every Key the player owns plus the missing gems.
            missionData.VisualPrice = new BKResource() { Keys = coins, PremiumCurrency = missingGems };
        }

        private void SetUpPriceLabel(Text priceLabel, long price, long currencyOwned, bool isGems)
        {
            SetPrice(priceLabel, price);

            bool hasEnough = (currencyOwned >= price);

            // Not enough currency always gives the not-enough color; otherwise the gem or normal
            // default color is chosen by isGems.
            priceLabel.color = hasEnough ? isGems
                ? _defaultGemPriceColor
                : _defaultPriceColor
                : BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
        }

        private void SetPrice(Text priceLabel, long price)
        {
            // Numbers in the thousands or above use the short cash format; smaller ones use the
            // suffixed display.
            bool longPriceFormat = (NumberUtils.DescriptionTypeForNumber(price) >= NumberDescriptionType.Thousands);
            priceLabel.text = longPriceFormat ? StringFormattingUtils.GetShortFormatCash(price, 5, true) : StringFormattingUtils.GetShortSuffixedNumberDisplay(price);
        }
    }
}
