/*
 * Shows a one-click offer for rolls, either rolls alone or rolls bundled with gems, and turns the
 * popup's close and buy clicks into signals. SetUpPopup picks the layout from the resource
 * amounts. It then fills the matching labels, sprite, price text and badge. An amount with no
 * energy closes the popup at once through the same close signal a user click would send. The view
 * never closes or buys on its own; listeners on the two signals decide what happens.
 */
using BoardKings.Economy;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup.OneClickBuy
{
    public class PopupOneClickBuyRollsView : PopupView
    {
        [SerializeField] private Text _rollsBundleAmountLabel;
        [SerializeField] private Text _gemsBundleAmountLabel;
        [SerializeField] private Text _rollsAmountLabel;
        [SerializeField] private Text _priceLabel;
        [SerializeField] private GameObject _rollsContainer;
        [SerializeField] private GameObject _bundleContainer;
        [SerializeField] private Sprite _bundleSprite;
        [SerializeField] private Sprite _rollsSprite;
        [SerializeField] private Image _itemImage;
        [SerializeField] private GameObject _hotBadgeHolder;
        [SerializeField] private GameObject _hotAndPartyHolder;

        public readonly Signal CloseClickedSignal = new Signal();
        public readonly Signal BuyClickedSignal = new Signal();

        /// <summary>
        /// Read from the live transform on every access, so it follows the label if the layout
        /// moves it.
        /// </summary>
        public Vector3 PriceLabelPosition
        {
            get { return _priceLabel.transform.position; }
        }

        public void SetUpPopup(BKResource resourceAmount, string price, bool hasAfterParty)
        {
            // NOTE: this is a bug-fix - should not display popup is amount of rolls is 0
            if (resourceAmount.Energy <= 0)
            {
                // Closing goes through CloseClickedSignal, so the popup's listeners handle this
                // exactly like a user pressing close.
                OnCloseClicked();
                return;
            }

            // For example, Energy 50 with PremiumCurrency 10 gives the bundle layout, while Energy
            // 50 with PremiumCurrency 0 gives the rolls-only layout.
            bool isBundle = resourceAmount.Energy > 0 && resourceAmount.PremiumCurrency > 0;

            // Exactly one container is active, and only the labels inside the active one are
            // updated below.
            GameObjectUtils.SafeSetActive(_rollsContainer, !isBundle);
            GameObjectUtils.SafeSetActive(_bundleContainer, isBundle);

            if (isBundle)
            {
                SetBundleAmounts(resourceAmount);
            }
            else
            {
                SetRollsAmounts(resourceAmount);
            }

            _itemImage.sprite = isBundle ? _bundleSprite : _rollsSprite;

            _priceLabel.text = price;

            // With an after-party the combined hot-and-party holder replaces the plain hot badge;
            // only one of the two is shown.
            GameObjectUtils.SafeSetActive(_hotBadgeHolder, !hasAfterParty);
            GameObjectUtils.SafeSetActive(_hotAndPartyHolder, hasAfterParty);
        }

        private void SetBundleAmounts(BKResource amount)
        {
            _gemsBundleAmountLabel.text = GetAdditionsAmountsString(amount.PremiumCurrency);
            _rollsBundleAmountLabel.text = GetAdditionsAmountsString(amount.Energy);
        }

        private void SetRollsAmounts(BKResource amount)
        {
            _rollsAmountLabel.text = GetAdditionsAmountsString(amount.Energy);
        }

        private string GetAdditionsAmountsString(int amount)
        {
            // Every amount label in this view goes through this one formatter, so bundle and
            // rolls-only amounts render the same way.
            return StringFormattingUtils.GetAdditionCurrencyText<string>(StringFormattingUtils.GetCommaShortFormatCash(amount, 9999L));
        }

        public void OnCloseClicked()
        {
            // Dispatches with no payload; whatever listens decides how the popup closes.
            CloseClickedSignal.Dispatch();
        }

        public void OnBuyClicked()
        {
            BuyClickedSignal.Dispatch();
        }
    }
}
