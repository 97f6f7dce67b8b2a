/*
 * Shows the badges on a shop bundle tile: at most one label badge (best value, best seller or
 * hot), a discount percentage badge, and an optional party badge. Each Initialize call first runs
 * Reset, so a reused tile keeps nothing from the previous bundle. When there is no label badge,
 * the standalone discount badge is used. When a label badge is shown, a separate "addition"
 * discount badge is used and stacked below the label. The party badge is stacked below the
 * discount badge when the bundle is on discount, below the label badge otherwise, or placed at its
 * default position when neither applies. The party badge is created once from a prefab and reused
 * across later calls.
 */
using MideRel.Extensions;
using BoardKings.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop {
    public class SaleBadgeController : MonoBehaviour {
        /// <summary>
        /// Anchors (0,1) pin the party badge to its parent's top-left corner.
        /// </summary>
        private readonly Vector2 TOP_LEFT_CORNER = new Vector2(0, 1);

        [SerializeField] private RectTransform _bestSellerBadge;
        [SerializeField] private RectTransform _bestValueBadge;
        [SerializeField] private RectTransform _hotBadge;
        [SerializeField] private RectTransform _discountOnlyBadge;
        [SerializeField] private Text _discountOnlyText;
        [SerializeField] private RectTransform _discountAsAdditionBadge;
        [SerializeField] private Text _discountAsAdditionText;
        [SerializeField] private GameObject _partyBadgePrefab;
        [SerializeField] private Vector2 _partyBadgeDefaultPosition;
        /// <summary>
        /// The offset is added to the computed y, so a positive value pulls the stacked badge up
        /// toward the badge above it.
        /// </summary>
        [SerializeField] private float _discountOffsetFromBadges = 50f;
        [SerializeField] private float _partyOffsetFromBadges = 16f;
        /// <summary>
        /// Created from the prefab the first time it is needed, then reused; Reset only hides it.
        /// </summary>
        private RectTransform _partyBadge;

        public virtual void Initialize(ItemsBundle bundle) {
            Initialize(bundle.ItemBundleBadge, bundle.DisplayDiscountBadge, bundle.DisplayDiscountPercent, bundle.PartyModeEnabled);
        }

        public virtual void Initialize(ItemBundleBadgeType badgeType, bool showDiscountBadge, int discountPercent, bool hasAfterParty) {
            Reset();

            InitializeBadge(badgeType, showDiscountBadge, discountPercent, hasAfterParty);
        }

        private void InitializeBadge(ItemBundleBadgeType badgeType, bool isOnDiscount, int discountPercentage, bool hasAfterParty) {
            var isNone = badgeType == ItemBundleBadgeType.None;
            // The discount visuals depend only on whether a label badge exists, so they are chosen
            // before the switch.
            var discountText = isNone ? _discountOnlyText : _discountAsAdditionText;
            var discountObject = isNone ? _discountOnlyBadge : _discountAsAdditionBadge;

            RectTransform nonDiscountBadge = null;
            
            if (!isNone) {
                switch (badgeType) {
                    case ItemBundleBadgeType.BestValue:
                        GameObjectUtils.SafeSetActive(_bestValueBadge.gameObject, true);
                        nonDiscountBadge = _bestValueBadge;
                        
                        break;
                    case ItemBundleBadgeType.BestSeller:
                        GameObjectUtils.SafeSetActive(_bestSellerBadge.gameObject, true);
                        nonDiscountBadge = _bestSellerBadge;

                        break;
                    case ItemBundleBadgeType.Hot:
                        GameObjectUtils.SafeSetActive(_hotBadge.gameObject, true);
                        nonDiscountBadge = _hotBadge;

                        break;
                    // An unhandled badge type returns here, so neither the discount badge nor the
                    // party badge is shown for it.
                    default:
                        return;
                }
            }

            if (isOnDiscount) {
                InitializeDiscount(discountObject, discountText, discountPercentage, nonDiscountBadge);
            }

            if (hasAfterParty) {
                // On discount, the party badge stacks under the discount object. Otherwise it
                // stacks under the label badge, which is null when there is none, so the default
                // position is used.
                InitializePartyBadge(isOnDiscount ? discountObject : nonDiscountBadge);
            }
        }

        private void InitializeDiscount(RectTransform discountObject, Text discountText, int discountPercentage, RectTransform nonDiscountBadge) {
            // A zero percentage shows no discount badge at all.
            if (discountPercentage == 0) {
                return;
            }
            
            GameObjectUtils.SafeSetActive(discountObject.gameObject, true);
            GameObjectUtils.SafeSetActive(discountText.gameObject, true);
            discountText.text = StringFormattingUtils.GetPercentageText(discountPercentage);

            if (nonDiscountBadge != null) {
                var discountTransform = discountObject.anchoredPosition;
                var discountOfsset = discountObject.sizeDelta.y;
                // Treats anchoredPosition as each badge's centre and places the discount badge
                // just below the label badge, then raises it by the offset. Example: label height
                // 60 at y -30, discount height 40, offset 50 gives -30 - 30 - 20 + 50 = -30.
                discountObject.anchoredPosition =
                    new Vector2(
                        discountTransform.x, 
                        -nonDiscountBadge.sizeDelta.y / 2 + nonDiscountBadge.anchoredPosition.y - discountOfsset / 2 + _discountOffsetFromBadges);
            }
        }

        private void InitializePartyBadge(RectTransform lastBadge) {
            // Without a prefab and without an existing instance there is nothing to show.
            if (_partyBadgePrefab == null && _partyBadge == null) {
                return;
            }
            
            if (_partyBadge == null) {
                // worldPositionStays is false, so the new badge keeps its prefab layout relative
                // to this tile.
                var partyBadgeObject = Instantiate(_partyBadgePrefab, transform, false);
                _partyBadge = partyBadgeObject.transform as RectTransform;
            }

            var defaultPosition = Vector2.zero;
            if (lastBadge != null) {
                var discountOfsset = _partyBadge.sizeDelta.y;
                // Uses the same stacking formula as the discount badge, with the party badge's own
                // height and offset. Only y is stacked; x always comes from the default position.
                defaultPosition =
                    new Vector2(
                        _partyBadgeDefaultPosition.x, 
                        -lastBadge.sizeDelta.y / 2 + lastBadge.anchoredPosition.y - discountOfsset / 2 + _partyOffsetFromBadges);
            }
            else {
                defaultPosition = _partyBadgeDefaultPosition;
            }

            // Anchors are set on every call, so the computed position is measured from the
            // top-left corner whatever the prefab's anchors were.
            _partyBadge.anchorMin = TOP_LEFT_CORNER;
            _partyBadge.anchorMax = TOP_LEFT_CORNER;
            _partyBadge.anchoredPosition = defaultPosition;
            GameObjectUtils.SafeSetActive(_partyBadge.gameObject,true);
        }

        /// <summary>
        /// Hides every badge and clears both discount texts. Subclasses extend it, and because it
        /// is virtual, Initialize runs the subclass version too.
        /// </summary>
        public virtual void Reset() {
            GameObjectUtils.SafeSetActive(_bestSellerBadge.gameObject, false);
            GameObjectUtils.SafeSetActive(_bestValueBadge.gameObject, false);
            GameObjectUtils.SafeSetActive(_hotBadge.gameObject, false);
            GameObjectUtils.SafeSetActive(_discountOnlyBadge.gameObject, false);
            GameObjectUtils.SafeSetActive(_discountAsAdditionBadge.gameObject, false);

            if (_partyBadge != null) {
                GameObjectUtils.SafeSetActive(_partyBadge.gameObject, false);
            }

            _discountAsAdditionText.text = string.Empty;
            _discountOnlyText.text = string.Empty;
        }
    }
}
