/*
 * Builds a complete premium shop payload for a chosen MockShopSetupType entirely in memory.
 * ToMockShopData is the one public entry point. It switches on the setup type to pick a shop item
 * list and a one-click offer, and attaches a special offer that is the same for every type. Items
 * are assembled through ItemsBundleBuilder chains, except the special offer's bundle, which uses
 * an object initializer. Nothing is cached or shared between calls: every call builds new lists
 * and bundles and reads the current timestamp again for the offer timer.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Timing;

namespace BoardKings.Shop.Mock
{
    /// <summary>
    /// Static extension class in which only ToMockShopData is public; the other methods are private
    /// factories holding fixed data, so changing a catalogue means editing the lists below.
    /// </summary>
    public static class MockshopSetupTypeExtensions
    {
        /// <summary>
        /// Combines three independent factories. For example, BundlesTestB yields the twelve-entry
        /// test B list, the shared special offer and the energy-plus-premium one-click offer. A
        /// setup type not named in either switch falls through to the default list and the
        /// energy-only offer. The returned object and its lists are new on each call, so a caller
        /// may modify them without affecting later calls.
        /// </summary>
        public static PremiumShopData ToMockShopData(this BoardKings.Shop.Mock.MockShopSetupType mockShopSetupType)
        {
            // The initializer runs in the order written: items first, then the special offer,
            // which reads the clock, then the one-click offer; none of the three reads another's
            // result.
            return new PremiumShopData
            {
                ShopItems = mockShopSetupType.GetMockShopItems(),
                SpecialOfferData = GetSpecialOfferData(),
                OneClickBuyRollsOffer = GetMockOneClickBuyRollsItem(mockShopSetupType),
            };
        }

        /// <summary>
        /// Declared as an extension but called as a plain static method. Only BundlesTestB and
        /// BundlesTestC receive the combined energy-and-premium offer. DefaultOdd and the default
        /// branch both return the same energy-only offer, so listing DefaultOdd here changes
        /// nothing in the result.
        /// </summary>
        private static ItemsBundle GetMockOneClickBuyRollsItem(this BoardKings.Shop.Mock.MockShopSetupType mockShopSetupType)
        {
            switch (mockShopSetupType)
            {
                case MockShopSetupType.DefaultOdd:
                    return GetOneClickBuyRollsOffer();
                // Both test variants share one offer, unlike the shop items, where each variant
                // has its own list.
                case MockShopSetupType.BundlesTestB:
                case MockShopSetupType.BundlesTestC:
                    return GetOneClickBuyBundleOffer();
                default:
                    return GetOneClickBuyRollsOffer();
            }
        }

        /// <summary>
        /// Each named setup type maps to its own list; any value not named here gets the default
        /// twelve-entry list.
        /// </summary>
        private static List<ItemsBundle> GetMockShopItems(this BoardKings.Shop.Mock.MockShopSetupType mockShopSetupType)
        {
            // Each case calls a factory that builds a new list, so no list instance is shared
            // between calls or between setup types.
            switch (mockShopSetupType)
            {
                case MockShopSetupType.DefaultOdd:
                    return GetDefaultOddShopItems();
                case MockShopSetupType.BundlesTestB:
                    return GetBundleTestBShopItems();
                case MockShopSetupType.BundlesTestC:
                    return GetBundleTestCShopItems();
                default:
                    return GetDefaultShopItems();
            }
        }

        /// <summary>
        /// Twelve entries: three energy bundles, three coin-section bundles and six gem bundles.
        /// </summary>
        private static List<ItemsBundle> GetDefaultShopItems()
        {
            // Energy and coin entries carry a numeric price but no formatted price or vendor
            // package ID. Every gem entry sets both, and its vendor ID repeats the entry's own
            // suffix, for example package_9 and vendor_package_9. Four gem entries (package_7, 8,
            // 10 and 11) share one pre-sale vendor ID; package_9 and package_12 set none.
            // Coin-section amounts are added through AddKeys. Discounts vary: package_8 and
            // package_11 show 40 percent and package_12 shows 20, while package_10 instead sets a
            // sale amount bonus of 50 with the BestValue badge.
            return new List<ItemsBundle>
            {
                #region Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(10).SetPrice(50)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(30).SetPrice(125)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(65).SetPrice(250)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_L.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                #endregion

                #region Coins Bundles
                ItemsBundleBuilder.CreateItemsBundle("4")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
                    .AddKeys(2000).SetPrice(87)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("5")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_M.png")
                    .AddKeys(8000).SetPrice(160)
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("6")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_L.png")
                    .AddKeys(15000).SetPrice(220)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .Build(),
                #endregion

                #region Gem Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .AddPremium(100).SetPrice(1).SetFormattedPrice("$0.90").SetVendorPackageId("vendor_package_7").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller).SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .AddPremium(200).SetPrice(2).SetFormattedPrice("$1.90")
                    .SetVendorPackageId("vendor_package_8").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller).SetDiscountBadgeState(true).SetDiscountPercentage(40)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .AddPremium(500).SetPrice(3).SetFormattedPrice("$2.90")
                    .SetVendorPackageId("vendor_package_9")
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .AddPremium(1000).SetPrice(4).SetFormattedPrice("$3.90")
                    .SetVendorPackageId("vendor_package_10").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
                    .SetIsOnSale(true).SetSaleAmountBonus(50).SetBadgeType(ItemBundleBadgeType.BestValue)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .AddPremium(5000).SetPrice(30).SetFormattedPrice("$29.90")
                    .SetVendorPackageId("vendor_package_11").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.Hot).SetDiscountBadgeState(true).SetDiscountPercentage(40)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .AddPremium(10000).SetPrice(60).SetFormattedPrice("$59.90")
                    .SetVendorPackageId("vendor_package_12")
                    .SetIsOnSale(true).SetDiscountBadgeState(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XXL.png")
                    .SetDiscountPercentage(20).SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build()
                #endregion
            };
        }

        /// <summary>
        /// Eight entries taken from the default catalogue, with the same amounts, prices, badges
        /// and discounts. It omits the largest energy bundle, the two larger coin bundles and the
        /// 10000-gem bundle.
        /// </summary>
        private static List<ItemsBundle> GetDefaultOddShopItems()
        {
            // IDs are renumbered in sequence after the removals, so the same content gets a
            // different ID than in the default list. The 100-gem bundle is package_4 with
            // vendor_package_4 here, but package_7 with vendor_package_7 there; ID 3 is a coin
            // bundle here but an energy bundle there. Code that matches entries by ID therefore
            // gets different content depending on the active setup type.
            return new List<ItemsBundle>
            {
                #region Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(10).SetPrice(50)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(30).SetPrice(125)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                #endregion
                #region Coins Bundles
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
                    .AddKeys(2000).SetPrice(87)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .Build(),
                #endregion

                #region Gem Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(100).SetPrice(1).SetFormattedPrice("$0.90").SetVendorPackageId("vendor_package_4").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller).SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(200).SetPrice(2).SetFormattedPrice("$1.90")
                    .SetVendorPackageId("vendor_package_5").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller).SetDiscountBadgeState(true).SetDiscountPercentage(40)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(500).SetPrice(3).SetFormattedPrice("$2.90")
                    .SetVendorPackageId("vendor_package_6")
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .AddPremium(1000).SetPrice(4).SetFormattedPrice("$3.90")
                    .SetVendorPackageId("vendor_package_7").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
                    .SetIsOnSale(true).SetSaleAmountBonus(50).SetBadgeType(ItemBundleBadgeType.BestValue)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .AddPremium(5000).SetPrice(30).SetFormattedPrice("$29.90")
                    .SetVendorPackageId("vendor_package_8").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
                    .SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.Hot).SetDiscountBadgeState(true).SetDiscountPercentage(40)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                #endregion
            };
        }

        /// <summary>
        /// Twelve entries in three sections: energy, gems, and combined gem-and-energy bundles in
        /// BundlePackagesSection; this variant has no coin section.
        /// </summary>
        private static List<ItemsBundle> GetBundleTestBShopItems()
        {
            // Energy bundles give 15, 25 and 40 energy for prices of 100, 150 and 200. Gem bundles
            // give 400, 2400 and 5500 with formatted prices ending in .99. In the combined
            // section, package_7 adds only energy (42) despite its section, and five of the six
            // combined entries show a 20 percent discount badge, package_9 being the exception.
            // Several AddEnergy and AddPremium calls here pass a second argument of true, which
            // the test C list never does. package_8 also sets a sale amount bonus of 60.
            return new List<ItemsBundle>
            {
                #region Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(15).SetPrice(100)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Dice_S+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(25).SetPrice(150)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Dice_M+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(40).SetPrice(200)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Dice_L+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                #endregion

                #region Gem Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(400).SetPrice(5).SetFormattedPrice("$4.99").SetVendorPackageId("vendor_package_4").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false).SetBadgeType(ItemBundleBadgeType.None).SetAfterPurchaseParty(false)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Gems_S+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(2400).SetPrice(25).SetFormattedPrice("$24.99")
                    .SetVendorPackageId("vendor_package_5").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false).SetBadgeType(ItemBundleBadgeType.Hot).SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Gems_M+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(5500).SetPrice(50).SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_6")
                    .SetAfterPurchaseParty(false)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Gems_L+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                #endregion

                #region Gem And Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XS_1.png")
                    .AddEnergy(42, true).SetPrice(2).SetFormattedPrice("$1.99")
                    .SetVendorPackageId("vendor_package_7").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBadgeType(ItemBundleBadgeType.BestValue)
                    .SetIsOnSale(true).SetDiscountBadgeState(true).SetDiscountPercentage(20)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_S+1.png")
                    .AddEnergy(150, true).AddPremium(70, true).SetPrice(5).SetFormattedPrice("$4.99").SetSaleAmountBonus(60)
                    .SetIsOnSale(true).SetVendorPackageId("vendor_package_8").SetDiscountBadgeState(true).SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_M+1.png")
                    .AddEnergy(275).AddPremium(160).SetPrice(10).SetFormattedPrice("$9.99")
                    .SetVendorPackageId("vendor_package_9").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_L+1.png")
                    .AddEnergy(660, true).AddPremium(336, true).SetPrice(20).SetFormattedPrice("$19.99")
                    .SetVendorPackageId("vendor_package_10").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetIsOnSale(true).SetDiscountBadgeState(true).SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XL+1.png")
                    .AddEnergy(2040, true).AddPremium(650).SetPrice(50).SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_11")
                    .SetIsOnSale(true).SetDiscountBadgeState(true).SetDiscountPercentage(20)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XXL+1.png")
                    .AddEnergy(5280, true).AddPremium(2100, true).SetPrice(100).SetFormattedPrice("$99.99")
                    .SetVendorPackageId("vendor_package_12").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true).SetDiscountBadgeState(true).SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build()
                #endregion
            };
        }

        /// <summary>
        /// Same layout, IDs, numeric prices, formatted prices and vendor package IDs as the test B
        /// list. Its images come from a separate folder, and it sets no sale, discount or bonus
        /// flag to true.
        /// </summary>
        private static List<ItemsBundle> GetBundleTestCShopItems()
        {
            // The energy and gem sections match test B amount for amount, but the combined section
            // differs. Per ID: package_7 gives 40 energy (B: 42); package_8 gives 110 energy and
            // 60 premium (B: 150 and 70); package_9 matches B at 275 and 160; package_10 gives 650
            // and 275 (B: 660 and 336); package_11 gives 1750 and 650 (B: 2040 and 650); and
            // package_12 gives 3800 and 1400 (B: 5280 and 2100).
            return new List<ItemsBundle>
            {
                #region Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(15).SetPrice(100)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Dice_S+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(25).SetPrice(150)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(40).SetPrice(200)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Dice_L+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .Build(),
                #endregion
                #region Gem Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(400).SetPrice(5).SetFormattedPrice("$4.99").SetVendorPackageId("vendor_package_4").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Gems_S+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(2400).SetPrice(25).SetFormattedPrice("$24.99")
                    .SetVendorPackageId("vendor_package_5").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false).SetBadgeType(ItemBundleBadgeType.Hot).SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Gems_M+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(5500).SetPrice(50).SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_6")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Gems_L+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                #endregion

                #region Gem And Energy Bundles
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XS_1.png")
                    .AddEnergy(40).SetPrice(2).SetFormattedPrice("$1.99")
                    .SetVendorPackageId("vendor_package_7").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_S+1.png")
                    .AddPremium(60).AddEnergy(110).SetPrice(5).SetFormattedPrice("$4.99")
                    .SetVendorPackageId("vendor_package_8")
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_M+1.png")
                    .AddEnergy(275).AddPremium(160).SetPrice(10).SetFormattedPrice("$9.99")
                    .SetVendorPackageId("vendor_package_9").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_L+1.png")
                    .AddEnergy(650).AddPremium(275).SetPrice(20).SetFormattedPrice("$19.99")
                    .SetVendorPackageId("vendor_package_10").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false).SetBadgeType(ItemBundleBadgeType.None).SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XL+1.png")
                    .AddEnergy(1750).AddPremium(650).SetPrice(50).SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_11")
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XXL+1.png")
                    .AddEnergy(3800).AddPremium(1400).SetPrice(100).SetFormattedPrice("$99.99")
                    .SetVendorPackageId("vendor_package_12").SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false).SetBadgeType(ItemBundleBadgeType.None).SetDiscountBadgeState(false).SetDiscountPercentage(0)
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build()
                #endregion
            };
        }

        /// <summary>
        /// Energy-only one-click offer worth 6000 energy. It sets a formatted price but calls
        /// neither SetPrice nor SetStoreSection, so those fields keep whatever the builder leaves
        /// by default.
        /// </summary>
        private static ItemsBundle GetOneClickBuyRollsOffer()
        {
            // Party mode after purchase is switched on here, as in the combined one-click offer.
            return ItemsBundleBuilder.CreateItemsBundle("one_click")
                .AddEnergy(6000).SetFormattedPrice("$1.90")
                .SetVendorPackageId("one_click_package")
                .SetAfterPurchaseParty(true)
                .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                .Build();
        }

        /// <summary>
        /// Combined one-click offer with 10000 energy and 999 premium. It shares the ID one_click,
        /// the vendor package ID, the formatted price and the image URL with the energy-only offer,
        /// so only the item amounts tell the two apart.
        /// </summary>
        private static ItemsBundle GetOneClickBuyBundleOffer()
        {
            return ItemsBundleBuilder.CreateItemsBundle("one_click")
                .AddEnergy(10000).AddPremium(999).SetFormattedPrice("$1.90")
                .SetVendorPackageId("one_click_package")
                .SetAfterPurchaseParty(true)
                .SetBundleImageUrl("https://assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                .Build();
        }

        /// <summary>
        /// Builds the special offer attached to every setup type. The timer is the current
        /// timestamp plus TimeSpan.FromHours(24).Ticks, which is 24 × 3600 × 10,000,000 =
        /// 864,000,000,000. That sum is a 24-hour deadline only if TimestampUtil reports the same
        /// 100-nanosecond ticks as TimeSpan. Because the timestamp is read on each call, two calls
        /// a minute apart produce timers a minute apart.
        /// </summary>
        private static SpecialOfferData GetSpecialOfferData()
        {
            // None of these fields depends on the setup type. To vary the special offer per type,
            // the type would have to be passed in, as the other two factories receive it.
            return new SpecialOfferData
            {
                SpecialOfferShopImageURL = "http://images.example/images/offer4.jpg",
                SpecialOfferShowTimer = true,
                SpecialOfferTimer = GetCurrentServerTimestampInTicks() + System.TimeSpan.FromHours(24).Ticks,
                StoreBundle = new ItemsBundle
                {
                    Items = new List<PurchasedItem>
                    {
                        new PurchasedItem
                        {
                            // This bundle is built with an object initializer rather than
                            // ItemsBundleBuilder, so only the fields set here are assigned. It
                            // holds a single item of five dice, a price of 34 and party mode on,
                            // with no store section, image URL or formatted price.
                            ItemType = PurchaseItemType.Dice,
                            Amount = 5
                        }
                    },
                    Price = 34,
                    VendorPackageID = "killme",
                    JellyPackageID = "killme",
                    PartyModeEnabled = true
                }
            };
        }

        /// <summary>
        /// The only place the special offer reads the clock. Changing this body moves the timer
        /// base for every setup type, which makes it the point to substitute when a fixed time is
        /// needed.
        /// </summary>
        private static long GetCurrentServerTimestampInTicks()
        {
            // Returns the value unchanged; the caller adds the 24-hour span.
            return TimestampUtil.GetCurrentTimestampInTicks();
        }
    }
}
