/*
 * Turns a game server reply to a bundle purchase into either the failed or the successful purchase
 * signal. A failure is dispatched when the reply has no data, its result is not OK, or its bundle
 * ID matches no bundle in the shop model. Otherwise the matched bundle, the purchased items and
 * the new premium currency balance go out with a null transaction ID. After that, a store-acquire
 * analytics event is sent, but only while an analytics session is active.
 */
using MideRel.ServerComms.GameServerComms;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player;
using BoardKings.Shop;
using strange.extensions.command.impl;
using System.Linq;

namespace BoardKings.GUI.Shop.Communication.Commands
{
    public class ResponsePurchaseItemCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

        [Inject]
        public Response<ServerResponsePurchaseItem> ParamServerResponse { get; set; }

        [Inject]
        public PurchaseItemSourceType ParamPurchaseItemSourceType { get; private set; }

        public override void Execute()
        {
            var responseData = ParamServerResponse.ResponseData;

            if (responseData == null)
            {
                // The whole response is forwarded, so listeners can inspect the status even though
                // it carries no data.
                PostFailedItemPurchaseSignal.Dispatch(ParamServerResponse);
                return;
            }
   
            var itemsBundleID = responseData.ItemsBundleIdToPurchase;
            var itemsPurchased = responseData.ItemsPurchased;
            var currentResources = responseData.CurrentResources;
            var premiumCurrency = currentResources.PremiumCurrency;
            var isPurchaseSuccessful = responseData.Result == Game.Communication.ServerResponseStatusType.OK;

            if (!isPurchaseSuccessful)
            {
                PostFailedItemPurchaseSignal.Dispatch(ParamServerResponse);
                return;
            }

            var allBundles = ShopModel.AllPurchasableItems;
            ItemsBundle purchasedBundle = null;
            // The loop does not break on a match, so if several bundles share the ID, the last one
            // in the list is used.
            for (int i = 0; i < allBundles.Count; i++)
            {
                var bundle = allBundles[i];
                if (bundle.JellyPackageID == itemsBundleID)
                {
                    purchasedBundle = bundle;
                }
            }

            if (purchasedBundle == null)
            {
                PostFailedItemPurchaseSignal.Dispatch(ParamServerResponse);
                return;
            }

            // No store transaction exists for a server-side purchase, so the transaction ID is
            // null.
            PostSuccessfulItemPurchaseSignal.Dispatch(purchasedBundle, itemsPurchased, premiumCurrency, null);

            ReportToAnalytics(purchasedBundle);
        }
        
        private void ReportToAnalytics(ItemsBundle purchasedBundle)
        {
            // Outside an analytics session, nothing is sent and the purchase still counts as
            // successful.
            if (!BKAnalyticsManager.IsInSession)
            {
                return;
            }

            var responseData = ParamServerResponse.ResponseData;

            var itemsBundleID = responseData.ItemsBundleIdToPurchase;
            // The event describes the purchase by its first purchased item only: that item's type
            // and amount.
            var firstPurchasedItem = responseData.ItemsPurchased.First();
            var purchasedItemType = firstPurchasedItem.ItemType;
            var purchasedAmount = firstPurchasedItem.Amount;
            var bundleIndex = GetBundleIndex(purchasedBundle, purchasedItemType);

            var storeAcquireEvent =
                new BKAnalyticsEventStoreAcquire(itemsBundleID, bundleIndex, purchasedItemType, ParamPurchaseItemSourceType,
                    purchasedBundle.Price, purchasedAmount, PlayerModel.IsOnTutorial);
            BKAnalyticsManager.SendSessionEvent(storeAcquireEvent);
        }

        /// <summary>
        /// Returns the 1-based rank of the bundle among the bundles whose first item has the same
        /// type, sorted by that item's amount from lowest to highest. For example, gem bundles of
        /// 100, 500 and 1200 give index 2 when buying the 500 bundle. A bundle that is not in the
        /// filtered list gets IndexOf -1, so it returns 0. OrderBy is stable, so bundles with equal
        /// amounts keep their shop order.
        /// </summary>
        private int GetBundleIndex(ItemsBundle purchasedBundle, PurchaseItemType purchasedType)
        {
            var orderedBundles =
                ShopModel.AllPurchasableItems.Where(bundle => bundle.FirstItem.ItemType == purchasedType).OrderBy(bundle => bundle.FirstItem.Amount).ToList();

            return orderedBundles.IndexOf(purchasedBundle) + 1;
        }
    }
}
