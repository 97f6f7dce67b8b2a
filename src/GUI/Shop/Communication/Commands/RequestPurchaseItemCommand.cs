/*
 * Starts the purchase of one shop bundle along one of two paths. A bundle that is not in-app is
 * sent to the game server through the mediator service, with its package ID and the purchase
 * source. An in-app bundle is first reported to billing analytics, then bought through the billing
 * manager's promise. On success, party status is updated, the success signal is dispatched and a
 * first-purchase date is recorded. On failure, the failed signal is dispatched.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Game.Communication;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.PartyMode;
using BoardKings.Player;
using BoardKings.Shop;
using BoardKings.Timing;
using RSG;
using strange.extensions.command.impl;
using MideRel.ServerComms;
using MideRel.Extensions;

namespace BoardKings.GUI.Shop.Communication.Commands {
    public class RequestPurchaseItemCommand : Command {

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ItemsBundle ParamPurchasedItem { get; set; }

        [Inject]
        public PurchaseItemSourceType ParamPurchaseItemSourceType { get; private set; }

        [Inject]
        public IBKBillingManager JellyBillingManager { get; set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }

        [Inject]
        public IPartyModeService PartyModeService { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }

        public override void Execute() {
            // Non-in-app bundles end here: the command gets no server reply on this path and
            // dispatches no signal itself.
            if (!ParamPurchasedItem.IsInApp()) {
                GameServerMediatorService.RequestPurchaseItem(ParamPurchasedItem.JellyPackageID, ParamPurchaseItemSourceType);
            } else {
                BillingAnalyticsReporter.OnRequestItemPurchase(ParamPurchasedItem, ParamPurchaseItemSourceType);
                var vendorPackageID = ParamPurchasedItem.VendorPackageID;
                var purchasePromise = JellyBillingManager.Purchase(vendorPackageID, ParamPurchasedItem.JellyPackageID);
                // Catch is chained on the promise that Then returns, so it handles a rejection
                // from Purchase and also an exception thrown inside OnPurchaseCallback.
                purchasePromise.Then(purchaseResult => OnPurchaseCallback(purchaseResult)).Catch(exception => OnPurchaseFailedCallback(exception));
            }
        }

        private void OnPurchaseCallback(PurchaseResult purchaseResult) {
            // Party status is updated from the returned player state before the success signal
            // goes out, so signal listeners already see the new party state.
            PartyModeService.UpdatePartyStatus(purchaseResult.NewPlayerState);
            PostSuccessfulItemPurchaseSignal.Dispatch(ParamPurchasedItem, ParamPurchasedItem.Items,
                purchaseResult.UpdatedCurrentResources.PremiumCurrency, purchaseResult.TransactionId);
            ReportAnalytics();
        }

        private void OnPurchaseFailedCallback(Exception exception) {
            // There is no server response object on the billing path, so listeners of the failed
            // signal receive null and must handle it.
            PostFailedItemPurchaseSignal.Dispatch(null);
        }

        private void ReportAnalytics() {
            var serverTime = ServerTimeTranslator.CurrentUtcServerTime;

            var ftdEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            // set_once keeps the first value written, so only the first successful in-app purchase
            // sets the first-purchase date, as server time in its default string form.
            ftdEvent.RegisterPersonData(PersonProperty.FTD_Date, serverTime.ToString(), MixPanelPeopleActionType.set_once);
            BKAnalyticsManager.SendPeopleUpdate(ftdEvent);
        }
    }
}
