/*
 * Extends the badge controller to show a struck old price and bonus amount texts on a bundle tile.
 * Initialize first runs the base badge setup, whose Reset call lands on this class's override and
 * hides the old price and extras. It then shows the old price and the bonus amount as needed.
 */
using BoardKings.Shop;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using MideRel.Extensions;

namespace BoardKings.GUI.Shop {
    public class SaleItemController : SaleBadgeController {
        [SerializeField] private Text[] _extraAmountTexts;
        [SerializeField] private GameObject _oldPrice;
        [SerializeField] private Text _oldPriceText;

        public override void Initialize(ItemsBundle bundle) {
            // Base Initialize calls the virtual Reset, so the old price and extra texts are hidden
            // before being set again below.
            base.Initialize(bundle);

            InitializeOldPrice(bundle.PreSaleFormattedPrice, bundle.FormattedPrice);
            InitializeBundleExtra(bundle);
        }

        private void InitializeBundleExtra(ItemsBundle bundle) {
            // A tile with no extra amount texts skips the bonus display.
            if (!_extraAmountTexts.IsNullOrEmpty()){
                InitializeExtraAmount(bundle.DisplayBonusAmount);
            } 
        }

        private void InitializeOldPrice(string oldFormattedPrice, string newFormattedPrice) {
            // The old price appears only when it exists and differs from the current price; equal
            // strings mean no visible sale.
            if (oldFormattedPrice.IsNullOrEmpty() || oldFormattedPrice == newFormattedPrice) {
                return;
            }

            GameObjectUtils.SafeSetActive(_oldPrice, true);
            GameObjectUtils.SafeSetActive(_oldPriceText.gameObject, true);
            _oldPriceText.text = oldFormattedPrice;
        }
        
        protected void InitializeExtraAmount(int extraAmount) {
            foreach (var extraAmountText in _extraAmountTexts) {
                // A zero bonus hides every extra text instead of showing an empty addition.
                if (extraAmount == 0) {
                    GameObjectUtils.SafeSetActive(extraAmountText.gameObject, false);
                }
                else {
                    GameObjectUtils.SafeSetActive(extraAmountText.gameObject, true);
                    extraAmountText.text = StringFormattingUtils.GetAdditionCurrencyText(extraAmount);
                }
                
            }
        }

        public override void Reset() {
            base.Reset();
            GameObjectUtils.SafeSetActive(_oldPrice, false);
            GameObjectUtils.SafeSetActive(_oldPriceText.gameObject, false);
            _oldPriceText.text = string.Empty;

            // The same null-or-empty guard as in initialization lets tiles without extra texts
            // reset without error.
            if (!_extraAmountTexts.IsNullOrEmpty()) {
                foreach (var extraAmountText in _extraAmountTexts) {
                    GameObjectUtils.SafeSetActive(extraAmountText.gameObject, false);
                    extraAmountText.text = string.Empty;
                }
            }
        }
    }
}
