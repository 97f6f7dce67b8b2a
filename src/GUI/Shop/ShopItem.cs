/*
 * A clickable shop tile bound to one bundle. DisplayBundle stores the bundle and fills the amount
 * rows, the price text and, for bundles paid in premium currency, a price colour that shows
 * whether the player can afford it. InitializeBadgeSystem reads that stored bundle, so it should
 * run after DisplayBundle; before that, the bundle is null and the badges are only reset. Clicks
 * are forwarded through OnClick. Awake caches the RectTransform used by GetScreenPosition.
 */
using System;
using MideRel.Extensions;
using BoardKings.Economy;
using BoardKings.Shop;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop {
    public class ShopItem : MonoBehaviour, IPointerClickHandler {
        /// <summary>
        /// Raised with this tile through SafeInvoke, so clicks are dropped quietly when there are
        /// no subscribers.
        /// </summary>
        public event Action<ShopItem> OnClick;

        /// <summary>
        /// Set in the inspector and exposed read-only as ItemOrder.
        /// </summary>
        [SerializeField] private int _order;
        [SerializeField] private Image _shopItemImage;
        [SerializeField] private ShopItemText[] _shopItemAmountViews;
        [SerializeField] private Text _shopItemPriceText;
        [SerializeField] private SaleItemController _saleItemController;

        public ItemsBundle Bundle { get; private set; }
        public int ItemOrder {
            get { return _order; }
        }

        private RectTransform _rectTransform;

        /// <summary>
        /// Depends on the RectTransform cached in Awake.
        /// </summary>
        public Vector2 GetScreenPosition(Camera uiCamera) {
            return RectTransformUtility.WorldToScreenPoint(uiCamera, _rectTransform.position);
        }

        public void InitializeBadgeSystem() {
            // Badges are initialized only for bundles with badges. Otherwise the controller is
            // reset, so no state from a previous bundle remains.
            if (Bundle == null || !Bundle.HasBadges) {
                _saleItemController.Reset();
                return;
            }

            _saleItemController.Initialize(Bundle);
        }

        public void OnPointerClick(PointerEventData e) {
            OnClick.SafeInvoke(this);
        }

        private void Awake() {
            _rectTransform = GetComponent<RectTransform>();
        }

        public void DisplayBundle(ItemsBundle bundle, Func<PurchaseItemType, Sprite> spriteForPurchaseItemTypeFunc, Func<BKResource, bool> canAffordFunc, Color normalPriceColor) {
            Bundle = bundle;

            // All rows are hidden first, so rows beyond this bundle's item count stay hidden after
            // an earlier, larger bundle.
            foreach (var viewp in _shopItemAmountViews) {
                GameObjectUtils.SafeSetActive(viewp.gameObject, false);
            }

            for (var index = 0; index < bundle.Items.Count; ++index) {
                var item = bundle.Items[index];

                // Items beyond the number of rows are not shown: a bundle of 3 items on a tile
                // with 2 rows shows only the first two.
                var amountView = index < _shopItemAmountViews.Length
                    ? _shopItemAmountViews[index]
                    : null;
                if (amountView != null) {
                    DisplayAmountView(amountView, item, spriteForPurchaseItemTypeFunc);
                }
            }
            // A store-formatted price is preferred; an empty one falls back to the numeric Price
            // with comma grouping.
            _shopItemPriceText.text =
                Bundle.FormattedPrice.IsNullOrEmpty()
                ? StringFormattingUtils.GetCommaCurrency(Bundle.Price)
                : Bundle.FormattedPrice;

            // Only non-in-app bundles, which cost Price in premium currency, get an affordability
            // colour; in-app tiles leave the text colour as it is.
            if (!Bundle.IsInApp()) {
                var canAfford = canAffordFunc(new BKResource {PremiumCurrency = Bundle.Price});

                var color = canAfford
                    ? normalPriceColor
                    : Scriptables.BKGraphicSettings.Settings.GetColor(Scriptables.BKColorType.NotEnoughRss);
                _shopItemPriceText.color = color;
            }
        }

        public void DisplayBundleImage(Sprite sprite) {
            // A null sprite disables the image and makes it fully transparent instead of showing a
            // blank white box.
            var isSpriteValid = sprite != null;

            _shopItemImage.enabled = isSpriteValid;
            _shopItemImage.color = isSpriteValid ? Color.white : Color.clear;
            _shopItemImage.sprite = sprite;
            _shopItemImage.SetNativeSize();
        }

        private void DisplayAmountView(ShopItemText amountView, PurchasedItem purchaseItem, Func<PurchaseItemType, Sprite> spriteForPurchaseItemTypeFunc) {
            GameObjectUtils.SafeSetActive(amountView.gameObject, true);
            // The amount shown is the bundle's total for this item type, not the item's own
            // amount.
            var totalEntitlement = Bundle.GetTotalForItemType(purchaseItem.ItemType);

            // For a non-bonus row of an on-sale bundle, the bonus is taken out: a total of 1200
            // with a display bonus of 200 shows 1000. Bonus rows keep the full total.
            var bonusAmountIncludedInShownTotal = !purchaseItem.IncludesBonus && Bundle.IsOnSale && Bundle.DisplayBonusAmount != 0;
            if (bonusAmountIncludedInShownTotal) {
                totalEntitlement -= Bundle.DisplayBonusAmount;
            }

            amountView.SetAmount(totalEntitlement);
            amountView.SetIcon(spriteForPurchaseItemTypeFunc(purchaseItem.ItemType));
            amountView.SetPurchaseItem(purchaseItem.ItemType, purchaseItem.IncludesBonus);
        }


    }
}
