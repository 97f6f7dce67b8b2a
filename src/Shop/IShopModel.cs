/*
 * Shop state and queries. IShopModel holds the shop and purchasable item lists, their image
 * strings, the special offer, a one-click rolls offer and two promises: a settable one for shop
 * images being ready and one for billing initialization, alongside IsBillingInitialized.
 * IShopQuery adds predicates that classify an ItemsBundle by what it sells and for what.
 */
using System.Collections.Generic;
using RSG;

namespace BoardKings.Shop
{
    public interface IShopModel : IShopQuery
    {
        IPromise ShopImagesReadyPromise { get; set; }

        List<ItemsBundle> ShopItems { get; }
        
        List<string> ShopItemsImages { get; }

        SpecialOfferData SpecialOffer { get; }

        List<ItemsBundle> AllPurchasableItems { get; }
        
        IPromise BillingInitializationPromise { get; }
        
        ItemsBundle OneClickBuyRollsOffer { get; }
        
        bool IsBillingInitialized { get; }
    }

    public interface IShopQuery
    {
        bool HasBundleTypePackages { get; }
        bool HasCoinsTypePackages { get; }
        bool IsCoinsForGemsPredicate(ItemsBundle itemBundle);
        bool IsRollsForGemsPredicate(ItemsBundle itemBundle);
        bool IsGemsForMoneyPredicate(ItemsBundle itemBundle);
        bool IsBundlesForMoneyPredicate(ItemsBundle itemBundle);
    }
}
