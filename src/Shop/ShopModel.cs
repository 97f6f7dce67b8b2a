/*
 * Keeps the premium shop's bundle list and fills in store prices for it. A login response replaces
 * the shop items and builds a wider list of everything purchasable: shop items plus promotional,
 * special-offer and one-click-roll bundles. It then collects the image URLs and starts billing
 * with the vendor product IDs of that wider list, and the billing callback writes localized prices
 * onto the bundles before resolving BillingInitializationPromise. Building-upgrade responses later
 * swap in new shop items, carrying earlier prices across by package ID, and purchase signals add
 * the bought items to the player's resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Billing;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player.Signals;
using BoardKings.Timing.SaleTimer;
using BoardKings.Utils;
using MideRel.Billing.ProductObject;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using Utils.GUI;
using BoardKings.Logs;

namespace BoardKings.Shop
{
    public class ShopModel : IShopModel, IShopQuery
    {
        /// <summary>
        /// Settled by the first billing setup, whether it succeeds or fails; once it is settled,
        /// InitializeBilling refuses to run again.
        /// </summary>
        private readonly Promise _billingInitializationPromise = new Promise();
        /// <summary>
        /// The visible shop list is replaced, not edited, on login and building-upgrade responses,
        /// so a reference obtained earlier from ShopItems keeps the old contents.
        /// </summary>
        private List<ItemsBundle> _shopItemsBundles = new List<ItemsBundle>();
        /// <summary>
        /// Superset of the shop list, built at login, that billing is initialized from;
        /// building-upgrade responses do not change it.
        /// </summary>
        private List<ItemsBundle> _allItemsBundles = new List<ItemsBundle>();
        private List<string> _shopItemsImages = new List<string>();
        private SpecialOfferData _specialOfferData;

        public ShopModel() {}

        [Inject]
        public IBKBillingManager BKBillingManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; private set; }

        [Inject]
        public ResponseBuildingUpgradeSignal ResponseBuildingUpgradeSignal { get; private set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        public IPromise ShopImagesReadyPromise { get; set; }

        public List<ItemsBundle> ShopItems
        {
            get { return _shopItemsBundles; }
        }

        public List<string> ShopItemsImages
        {
            get { return _shopItemsImages; }
        }

        public SpecialOfferData SpecialOffer
        {
            get { return _specialOfferData; }
        }

        public List<ItemsBundle> AllPurchasableItems
        {
            get
            {
                // Hands out a new empty list when nothing is loaded; otherwise it returns the
                // internal list itself, so callers' edits reach it.
                return _allItemsBundles.IsNullOrEmpty() ? new List<ItemsBundle>() : _allItemsBundles;
            }
        }

        public IPromise BillingInitializationPromise
        {
            get { return _billingInitializationPromise; }
        }

        public ItemsBundle OneClickBuyRollsOffer { get; private set; }

        public bool IsBillingInitialized { get; private set; }

        /// <summary>
        /// Subscribes after injection. The login handler is attached with AddOnce, so only the
        /// first login response builds the shop and starts billing.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            ResponseLoginSuccessSignal.AddOnce(HandleLoginPackages);
            ResponseBuildingUpgradeSignal.AddListener(OnBuildResponse);
            PostSuccessfulItemPurchaseSignal.AddListener(HandlePurchasedResources);
        }

        /// <summary>
        /// These section predicates fit List.FindAll; the two Has... properties below use them to
        /// test whether any shop bundle belongs to a section.
        /// </summary>
        public bool IsCoinsForGemsPredicate(ItemsBundle itemBundle)
        {
            return itemBundle.StoreSectionType == StoreSectionType.CoinPackagesSection;
        }

        public bool IsRollsForGemsPredicate(ItemsBundle itemBundle)
        {
            return itemBundle.StoreSectionType == StoreSectionType.RollPackagesSection;
        }

        public bool IsGemsForMoneyPredicate(ItemsBundle itemBundle)
        {
            return itemBundle.StoreSectionType == StoreSectionType.GemPackagesSection;
        }

        public bool IsBundlesForMoneyPredicate(ItemsBundle itemBundle)
        {
            return itemBundle.StoreSectionType == StoreSectionType.BundlePackagesSection;
        }

        public bool HasBundleTypePackages
        {
            get { return _shopItemsBundles.FindAll(IsBundlesForMoneyPredicate).Count > 0; }
        }

        public bool HasCoinsTypePackages
        {
            get { return _shopItemsBundles.FindAll(IsCoinsForGemsPredicate).Count > 0; }
        }
        
        /// <summary>
        /// The new lists copy the bundle references, so prices written later onto the objects in
        /// newItems appear in both lists.
        /// </summary>
        private void HandleLoginPackages(ServerResponseLogin responseLogin)
        {
            // Captured before replacement so that prices already fetched can be copied onto the
            // new bundles below.
            var oldItems = _shopItemsBundles;
            var newItems = responseLogin.CurrentPremiumShop.ShopItems;

            _specialOfferData = responseLogin.CurrentPremiumShop.SpecialOfferData;
            OneClickBuyRollsOffer = responseLogin.CurrentPremiumShop.OneClickBuyRollsOffer;

            _shopItemsBundles = new List<ItemsBundle>(newItems);
            _allItemsBundles = new List<ItemsBundle>(newItems);
            
            // Promotional popups without a bundle are skipped.
            if(!responseLogin.PromotionalPopups.IsNullOrEmpty())
            {
                foreach(var promotionPopupData in responseLogin.PromotionalPopups)
                {
                    if(promotionPopupData.ItemBundle != null)
                    {
                        _allItemsBundles.Add(promotionPopupData.ItemBundle);
                    }
                }
            }
            if(_specialOfferData != null && _specialOfferData.StoreBundle != null)
            {
                // A special offer with no bundle adds nothing to the list.
                _allItemsBundles.Add(_specialOfferData.StoreBundle);
            }

            if(OneClickBuyRollsOffer != null)
            {
                _allItemsBundles.Add(OneClickBuyRollsOffer);
            }

            // On the first login oldItems is still the initial empty list, so nothing is copied.
            if(newItems != null && oldItems != null)
            {
                CopyFormattedPrices(oldItems, newItems);
            }

            MapShopBundleImages();

            // Called last so that the vendor IDs come from the fully built purchasable list.
            InitializeBilling();
        }

        /// <summary>
        /// Rebuilds the URL list from scratch in shop order, leaving out bundles whose image URL is
        /// null or empty.
        /// </summary>
        private void MapShopBundleImages()
        {
            _shopItemsImages = new List<string>();
            foreach (var itemsBundle in _shopItemsBundles)
            {
                if (!itemsBundle.ImageUrl.IsNullOrEmpty())
                {
                    _shopItemsImages.Add(itemsBundle.ImageUrl);
                }
            }
        }

        /// <summary>
        /// A response without premium shop data, or with a null or empty item list, leaves the shop
        /// as it is. Billing is not rerun here, so new bundles get prices only through
        /// CopyFormattedPrices.
        /// </summary>
        private void OnBuildResponse(ServerResponseBuildingUpgrade responseBuildingUpgrade,
            BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            var premiumShopData = responseBuildingUpgrade.CurrentPremiumShop;
            if (premiumShopData != null)
            {
                var newItems = premiumShopData.ShopItems;
                if (!newItems.IsNullOrEmpty())
                {
                    var oldItems = _shopItemsBundles;
                    CopyFormattedPrices(oldItems, newItems);
                    // Copied into a fresh list after the prices have been moved over.
                    _shopItemsBundles = newItems.ToList();
                    MapShopBundleImages();
                }
            }
        }

        /// <summary>
        /// Collects regular and pre-sale vendor IDs, drops duplicates and passes them to the
        /// billing manager. Example: bundle A with vendor "p1" and pre-sale "p2", plus bundle B
        /// with vendor "p2", give ["p1","p2","p2"], which is sent as ["p1","p2"]. The returned "p2"
        /// details then set both B.FormattedPrice and A.PreSaleFormattedPrice.
        /// </summary>
        private void InitializeBilling()
        {
            // A settled promise means billing was already set up or already failed; the attempt is
            // logged and nothing changes.
            if (_billingInitializationPromise.CurState != PromiseState.Pending)
            {
                BKLoggingService.Log("Reinitialization of billing not supported", LogLevelType.Error);
                return;
            }

            var storeProductIDs =
                _allItemsBundles.FindAll(item => item.VendorPackageID != null)
                .ConvertAll(item => item.VendorPackageID);
            var storeProductIDsPreSale =
                _allItemsBundles.FindAll(item => item.PreSaleVendorPackageID != null)
                    .ConvertAll(item => item.PreSaleVendorPackageID);
            var allVendorPacketIds = new List<string>(storeProductIDs);
            allVendorPacketIds.AddRange(storeProductIDsPreSale);
            var distinctAllVendorPacketIds = allVendorPacketIds.Distinct().ToList();
            BKBillingManager.Initialize(distinctAllVendorPacketIds)
                .Then(productDetails =>
                {
                    // Prices are written onto the bundle objects before the promise resolves, so
                    // code waiting on BillingInitializationPromise sees them.
                    PopulateFormattedPrices(productDetails, _allItemsBundles);
                    PopulateFormattedPreSalePrices(productDetails, _allItemsBundles);
                    _billingInitializationPromise.Resolve();
                    IsBillingInitialized = true;

                }).Catch(exception => {
                    // On failure the promise carries the exception and IsBillingInitialized stays
                    // false.
                    _billingInitializationPromise.Reject(exception);
                });
        }

        /// <summary>
        /// For each returned product, every bundle whose VendorPackageID equals its ProductId gets
        /// its formatted price; bundles with no matching product keep the price they had.
        /// </summary>
        private static void PopulateFormattedPrices(IList<StoreProductDetails> storeProductDetails, List<ItemsBundle> bundles)
        {
            foreach (var storeProductDetail in storeProductDetails)
            {
                var product = storeProductDetail;
                var mappedBundles = bundles.FindAll(item => item.VendorPackageID == product.ProductId);
                foreach (var mappedBundle in mappedBundles)
                {
                    mappedBundle.FormattedPrice = product.FormattedPrice;
                }
            }
        }

        /// <summary>
        /// Uses the same matching as PopulateFormattedPrices, but against PreSaleVendorPackageID,
        /// and writes PreSaleFormattedPrice.
        /// </summary>
        private static void PopulateFormattedPreSalePrices(IList<StoreProductDetails> storeProductDetails, List<ItemsBundle> bundles)
        {
            foreach (var storeProductDetail in storeProductDetails)
            {
                var product = storeProductDetail;
                var mappedBundles = bundles.FindAll(item => item.PreSaleVendorPackageID == product.ProductId);
                foreach (var mappedBundle in mappedBundles)
                {
                    mappedBundle.PreSaleFormattedPrice = product.FormattedPrice;
                }
            }
        }

        /// <summary>
        /// Moves FormattedPrice from old bundles to new ones with the same JellyPackageID. Only the
        /// first old match is used, a new bundle with no match keeps its own value, and pre-sale
        /// prices are not copied.
        /// </summary>
        private static void CopyFormattedPrices(List<ItemsBundle> from, List<ItemsBundle> to)
        {
            foreach (var toBundle in to)
            {
                var fromBundle = from.Find(bundle => bundle.JellyPackageID == toBundle.JellyPackageID);
                if (fromBundle != null)
                {
                    toBundle.FormattedPrice = fromBundle.FormattedPrice;
                }
            }
        }

        /// <summary>
        /// Grants each purchased item, then sets premium currency to the count passed with the
        /// signal, so that count replaces any premium the loop added.
        /// </summary>
        private void HandlePurchasedResources(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount, string transactionId)
        {
            GrantPurchasedResources(resources);
            ResourcesModel.SetPremium(newPremiumCurrencyCount, false);
        }

        private void GrantPurchasedResources(List<PurchasedItem> purchasedResources)
        {
            foreach (var purchasedResource in purchasedResources)
            {
                GrantPurchasedResourceToPlayer(purchasedResource);
            }
        }

        /// <summary>
        /// Keys are added as given, while energy and premium amounts first go through
        /// MathUtils.SafeConvertToInt.
        /// </summary>
        private void GrantPurchasedResourceToPlayer(PurchasedItem purchasedResource)
        {
            switch (purchasedResource.ItemType)
            {
                case PurchaseItemType.Keys:
                    ResourcesModel.SetKeys(ResourcesModel.RealKeys + purchasedResource.Amount, true);
                    break;
                case PurchaseItemType.Energy:
                    ResourcesModel.SetEnergy(ResourcesModel.RealEnergy +
                                        MathUtils.SafeConvertToInt(purchasedResource.Amount), true);
                    break;
                case PurchaseItemType.Premium:
                    ResourcesModel.SetPremium(
                        ResourcesModel.RealPremiumCurrency + MathUtils.SafeConvertToInt(purchasedResource.Amount), true);
                    break;
                // Any other item type throws. Items granted earlier from the same list stay
                // granted, while the rest of the list and the premium update after the loop are
                // not applied.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
