/*
 * Lays out the shop screen. Init sorts the four item lists by ItemOrder, groups the
 * ShopSectionElement rows by type, and moves them in the hierarchy after an anchor in the given
 * order. LayoutShopView then filters the bundles for each kind and sorts them by price. It shows
 * as many three-item rows per type as the bundles need, pairs each UI item by index with a bundle,
 * and hides the divider under the last visible row before running the layout. Init must run before
 * LayoutShopView, since LayoutShopView reads the section cache and the active-type list that Init
 * fills. AdjustUIToScreenSize widens the container and scales the scroll panel from the screen's
 * aspect ratio.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using BoardKings.Utils;
using BoardKings.GUIUtils;
using MideRel.Extensions;
using MideRel.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Shop;
using BoardKings.Economy;
using Utils.GUI;

namespace BoardKings.GUI.Shop
{
    public class ShopProxy :
        MonoBehaviour,
        IScreenUIAdjustable
    {
        //UI elements
        public ShopSpecialOfferView SpecialOfferView;
        public SnappingScrollRect SnappingScrollRect;
        public RectTransform ScrollRectTransform;
        public Transform ScrollPanel;
        [SerializeField] private RectTransform _bottomPaddingRectTransform;

        [Header("Content")]
        public List<ShopItem> GemsUIItems;
        public List<ShopItem> CarrotsUIItems;
        public List<ShopItem> RollsUIItems;
        public List<ShopItem> RollsNGemsBundleUIItems;
        public Text SaleTicker;
        public GameObject SaleTickerHolder;
        public GameObject BillingFailedHolder;
        public Animator TutorialOverlayAnimator;

        [Header("Icons")]
        public Sprite ShopIconKey;
        public Sprite ShopIconRoll;
        public Sprite ShopIconGem;

        /// <summary>
        /// Each ShopSectionElement holds one row of this many items, so the row math in
        /// SetupItemBundlesSections and IsIndexInSection counts bundles in threes.
        /// </summary>
        const int NUM_ITEMS_IN_ROW = 3;
        /// <summary>
        /// Base side width that AdjustUIToScreenSize scales into the extra margin added on each
        /// side of the container.
        /// </summary>
        private const float SIDE_BOUNDS = 22.0f;

        [SerializeField]
        [Header("Shop sections")] 
        private List<ShopSectionElement> _shopSections = null;
        /// <summary>
        /// Filled once by CacheSectionsByType. SetupItemBundlesSections and PostViewLayout index it
        /// directly, so every type they ask for needs at least one section, or the Dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ShopSectionType, List<ShopSectionElement>> _shopSectionsByType = new Dictionary<ShopSectionType, List<ShopSectionElement>>();
        
        [SerializeField] private List<GameObject> _inAppSections = null;
        [SerializeField] private DynamicVerticalLayout _shopLayoutController = null;
        [SerializeField] private Transform _shopSectionsAnchor = null;
        [SerializeField] private RectTransform _shopContainerRect = null;
        /// <summary>
        /// Top offset of the container as set in the scene, captured by Init so
        /// AdjustUIToScreenSize can add the screen's top padding to this value.
        /// </summary>
        private float _shopContainerTopMargin;
        private Action _exitClicked;

        private List<ShopSectionType> _bundlesSectionsOrder = null;
        /// <summary>
        /// Copy of the section order that loses each type whose bundle list turns out empty, so its
        /// last entry is the bottom-most type that still has content.
        /// </summary>
        private List<ShopSectionType> _activeTypesOrdered = null;

        private List<ShopItem> _allItems = new List<ShopItem>();
        /// <summary>
        /// Built on the first read while the cache is empty, in the order gems, carrots, rolls,
        /// bundles; once it is filled, later changes to the four lists are not picked up.
        /// </summary>
        public List<ShopItem> AllItems
        {
            get
            {
                if (_allItems.IsNullOrEmpty())
                {
                    _allItems.AddRange(this.GemsUIItems);
                    _allItems.AddRange(this.CarrotsUIItems);
                    _allItems.AddRange(this.RollsUIItems);
                    _allItems.AddRange(this.RollsNGemsBundleUIItems);
                }
                return _allItems;
            }
        }
        
        public void Init(List<ShopSectionType> bundlesSectionsOrder, Action exitAction)
        {
            // Has to be read before AdjustUIToScreenSize overwrites offsetMax.y.
            _shopContainerTopMargin = _shopContainerRect.offsetMax.y;
            _bundlesSectionsOrder = bundlesSectionsOrder;
            // Copied so the removals made during layout leave the caller's list unchanged.
            _activeTypesOrdered = new List<ShopSectionType>(_bundlesSectionsOrder);
            // Sorting by ItemOrder makes index i the i-th slot on screen, which
            // MapBundlesToShopItems pairs with the i-th cheapest bundle.
            OrderItems(GemsUIItems);
            OrderItems(RollsUIItems);
            OrderItems(CarrotsUIItems);
            OrderItems(RollsNGemsBundleUIItems);

            // Sections have to be grouped before OrderSections can place them.
            CacheSectionsByType();
            OrderSections(_bundlesSectionsOrder);

            _exitClicked = exitAction;
        }

        public void Cleanup()
        {
            _exitClicked = null;
        }

        public void CloseButtonOnClick()
        {
            _exitClicked.SafeInvoke();
        }

        public void SetInAppPurchasesAvailability(bool isAvailable)
        {
            foreach (var inAppPurchasesSection in _inAppSections)
            {
                inAppPurchasesSection.SafeSetActive(isAvailable);
            }
        }

        /// <summary>
        /// Returns each UI item mapped to the bundle it shows, or to null when there are fewer
        /// bundles than slots. Gem and bundle items only get entries in PremiumStore mode.
        /// </summary>
        public Dictionary<ShopItem, ItemsBundle> LayoutShopView(List<ItemsBundle> itemsBundles, ShopView.ShopModeType viewMode, IShopQuery shopQuery)
        {
            var itemMapper = new Dictionary<ShopItem, ItemsBundle>();

            var coinsForGemsItemsBundles = ExtractDisplayItems(itemsBundles, shopQuery.IsCoinsForGemsPredicate);
            var rollsForGemsItemsBundles = ExtractDisplayItems(itemsBundles, shopQuery.IsRollsForGemsPredicate);

            // For each kind, the rows are shown or hidden before the items are paired, and both
            // steps use the same price-sorted list.
            SetupItemBundlesSections(coinsForGemsItemsBundles, CarrotsUIItems, ShopSectionType.Keys);
            MapBundlesToShopItems(coinsForGemsItemsBundles, CarrotsUIItems, itemMapper);

            SetupItemBundlesSections(rollsForGemsItemsBundles, RollsUIItems, ShopSectionType.Energy);
            MapBundlesToShopItems(rollsForGemsItemsBundles, RollsUIItems, itemMapper);

            if (viewMode == ShopView.ShopModeType.PremiumStore)
            {
                var gemsForMoneyItemBundles = ExtractDisplayItems(itemsBundles, shopQuery.IsGemsForMoneyPredicate);
                var bundlesForMoneyItemBundles = ExtractDisplayItems(itemsBundles, shopQuery.IsBundlesForMoneyPredicate);
                // Reorders the items inside the money bundles so energy comes first, before those
                // bundles are shown.
                ValidateBundlePackagesItemsOrder(bundlesForMoneyItemBundles);

                SetupItemBundlesSections(gemsForMoneyItemBundles, GemsUIItems, ShopSectionType.Premium);
                MapBundlesToShopItems(gemsForMoneyItemBundles, GemsUIItems, itemMapper);
                
                SetupItemBundlesSections(bundlesForMoneyItemBundles, RollsNGemsBundleUIItems, ShopSectionType.Bundle);
                MapBundlesToShopItems(bundlesForMoneyItemBundles, RollsNGemsBundleUIItems, itemMapper);
            }
            
            // Runs after every type has been set up, since the last visible row is only known once
            // empty types have been dropped.
            PostViewLayout();

            return itemMapper;
        }

        protected static void OrderItems(List<ShopItem> items)
        {
            items.Sort((ShopItem a, ShopItem b) => a.ItemOrder.CompareTo(b.ItemOrder));
        }

        /// <summary>
        /// Bundles past the number of UI items get no slot. For example, 2 bundles and 3 items give
        /// items 0 and 1 their bundles and item 2 null.
        /// </summary>
        private void MapBundlesToShopItems(List<ItemsBundle> bundles, List<ShopItem> uiItems, Dictionary<ShopItem, ItemsBundle> mapper)
        {
            for (var i = 0; i < uiItems.Count; i++)
            {
                var uiItem = uiItems[i];
                mapper[uiItem] = i < bundles.Count ? bundles[i] : null;
            }
        } 

        /// <summary>
        /// Shows the rows of one section type that the bundle count needs and hides the dividers
        /// between consecutive visible rows. A type with no bundles has all its rows hidden and is
        /// dropped from the active order.
        /// </summary>
        private void SetupItemBundlesSections(List<ItemsBundle> bundles, List<ShopItem> uiItems, ShopSectionType sectionType)
        {
            var sections = _shopSectionsByType[sectionType];

            if (bundles.Count > 0)
            {
                // Works on a copy so the serialized uiItems list keeps every item.
                var itemsLeft = new List<ShopItem>(uiItems);
                for (var sectionIdx = 0; sectionIdx < sections.Count; ++sectionIdx)
                {
                    // itemsLeft is changed on each loop, so we recalculate the index according to the original array
                    var section = sections[sectionIdx];
                    var canShow = IsIndexInSection(bundles, sectionIdx);
                    var idxToRemove = sectionIdx * NUM_ITEMS_IN_ROW;
                    var itemsLength = itemsLeft.Count - idxToRemove;

                    section.gameObject.SafeSetActive(canShow);
                    if (canShow)
                    {
                        // check that this is not the last visible section
                        if (sectionIdx < sections.Count - 1)
                        {
                            // if more sections can be shown next, we hide the div
                            var canNext = IsIndexInSection(bundles, (sectionIdx + 1));
                            if (canNext)
                            {
                                // The divider stays hidden between two visible rows of the same
                                // type. A visible row followed by a hidden one keeps the divider
                                // that OrderSections turned on.
                                section.SetDivVisibility(false);
                            }
                        }
                    }
                    else 
                    {
                        itemsLeft.RemoveRange(idxToRemove, System.Math.Min(itemsLength, NUM_ITEMS_IN_ROW));
                    }
                }
            }
            else
            {
                sections.ForEach(section => section.gameObject.SafeSetActive(false));
                // Keeps PostViewLayout from picking a type with no visible rows as the last one.
                _activeTypesOrdered.Remove(sectionType);
            }
        }

        /// <summary>
        /// True when row idx is needed. With 6 bundles, 6 / 3 = 2, so rows 0 and 1 are true and row
        /// 2 is false; any remainder makes the result true.
        /// </summary>
        private static bool IsIndexInSection(ICollection<ItemsBundle> bundlesList, int idx)
        {
            var isFraction = ((bundlesList.Count % NUM_ITEMS_IN_ROW) > 0);
            return (bundlesList.Count / NUM_ITEMS_IN_ROW) > idx || isFraction;
        }

        private void CacheSectionsByType()
        {
            // Already grouped on an earlier Init, and adding again would duplicate every section.
            if (!_shopSectionsByType.IsNullOrEmpty())
            {
                return;
            }
            foreach (var shopSection in _shopSections)
            {
                if (_shopSectionsByType.ContainsKey(shopSection.SectionType))
                {
                    _shopSectionsByType[shopSection.SectionType].Add(shopSection);
                }
                else
                {
                    _shopSectionsByType[shopSection.SectionType] = new List<ShopSectionElement>{shopSection};
                }
            }
        }

        /// <summary>
        /// Places sections right after the anchor in the hierarchy, in the given type order; with
        /// the anchor at sibling index 2, the first section goes to 3 and the next to 4. Types with
        /// no sections are skipped, and every divider is reset to visible.
        /// </summary>
        private void OrderSections(List<ShopSectionType> bundlesSectionsOrder)
        {
            if (_shopSectionsByType.IsNullOrEmpty())
            {
                return;
            }
            var nextLocation = _shopSectionsAnchor.GetSiblingIndex() + 1;
            for (var orderIdx = 0; orderIdx < bundlesSectionsOrder.Count; orderIdx++)
            {
                var bundleSectionType = bundlesSectionsOrder[orderIdx];
                if (_shopSectionsByType.ContainsKey(bundleSectionType))
                {
                    var shopSections = _shopSectionsByType[bundleSectionType];
                    // Negating the flag sorts the row marked first for its type ahead of the
                    // others. List.Sort is not stable, so the remaining rows may not keep their
                    // inspector order.
                    shopSections.Sort((a, b) => (!a.IsFirstForSectionType).CompareTo(!b.IsFirstForSectionType));
                    foreach (var shopSection in shopSections)
                    {
                        shopSection.transform.SetSiblingIndex(nextLocation);
                        shopSection.SetDivVisibility(true);
                        ++nextLocation;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the bundles the filter accepts and sorts them by ascending price, which fixes the
        /// order in which they are paired with UI items.
        /// </summary>
        private List<ItemsBundle> ExtractDisplayItems(List<ItemsBundle> items, Func<ItemsBundle, bool> filter)
        {
            var itemsBundles = new List<ItemsBundle>();

            foreach (var item in items)
            {
                if (filter(item))
                {
                    itemsBundles.Add(item);
                }
            }

            itemsBundles.Sort((a, b) => a.Price.CompareTo(b.Price));
            return itemsBundles;
        }

        private void ValidateBundlePackagesItemsOrder(List<ItemsBundle> itemsBundles)
        {
            foreach (var itemsBundle in itemsBundles)
            {
                // Only BundlePackagesSection bundles have their item list reordered, and this
                // happens in place on the shared bundle objects.
                var isBundlePackageSectionType = (itemsBundle.StoreSectionType == StoreSectionType.BundlePackagesSection);
                if (isBundlePackageSectionType)
                {
                    itemsBundle.Items.Sort(SortBundlePackagesByItemType);
                }
            }
        }

        /// <summary>
        /// Comparison that ranks Energy items before all others and treats any two items in the
        /// same group as equal.
        /// </summary>
        private int SortBundlePackagesByItemType(PurchasedItem itemA, PurchasedItem itemB)
        {
            if (itemA.ItemType == PurchaseItemType.Energy &&
                itemB.ItemType != PurchaseItemType.Energy)
            {
                return -1;
            }
            if (itemB.ItemType == PurchaseItemType.Energy &&
                itemA.ItemType != PurchaseItemType.Energy)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Hides the divider of the last active row of the last active type, scanning backwards
        /// past hidden rows. It then runs the layout so the height changes from SetDivVisibility
        /// take effect.
        /// </summary>
        private void PostViewLayout()
        {
            var lastSectionType = _activeTypesOrdered[_activeTypesOrdered.Count - 1];
            var lastSections = _shopSectionsByType[lastSectionType];
            for (var i = lastSections.Count - 1; i > -1; --i)
            {
                var lastSection = lastSections[i];
                if (lastSection.gameObject.activeSelf)
                {
                    lastSection.SetDivVisibility(false);
                    break;
                }
            }
            _shopLayoutController.PerformLayout();
        }

        /// <summary>
        /// The side margin is (1 - 1/ratio) * 22 * 2, so a ratio of 2 gives (1 - 0.5) * 44 = 22
        /// added on each side. The scroll panel is scaled by 1/ratio (0.5 here), and the bottom
        /// padding shrinks by twice the top padding.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            float sideMargin = (1f - 1f / canvasScreenManager.GoldenAspectRatio) * SIDE_BOUNDS * 2.0f;
            // The top offset is set to the margin captured in Init plus the screen's top padding,
            // rather than being added to the current offset.
            _shopContainerRect.offsetMax = new Vector2(_shopContainerRect.offsetMax.x + sideMargin,
                canvasScreenManager.TopPadding + _shopContainerTopMargin);
            _shopContainerRect.offsetMin = new Vector2(_shopContainerRect.offsetMin.x - sideMargin,
                _shopContainerRect.offsetMin.y);

            _bottomPaddingRectTransform.sizeDelta -= Vector2.up * canvasScreenManager.TopPadding * 2;

            var localScale = 1f / canvasScreenManager.GoldenAspectRatio;
            this.ScrollPanel.localScale = new Vector3(localScale, localScale, 1.0f);
        }
    }
}
