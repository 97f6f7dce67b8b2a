/*
 * Builds the navigation offer from the login response and broadcasts it through
 * NavigationOfferSetupSignal once its image has loaded. The work waits for the shop's billing
 * initialization promise. Offers with no image URL are skipped, and so are promotion offers whose
 * RedirectionURL matches no PromoPopupID among the response's promotional popups. A SaleTimer is
 * attached only when the offer has a timer.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Navigation;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Timing;
using BoardKings.Timing.SaleTimer;
using BoardKings.Timing.Timer;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class NavigationButtonSetupCommand : Command
    {
        #region Constants
        private const string LOGGER_PREFIX = "Nav";
        private const string NAV_PROMO_ERROR = "There is navigation to promotion, but no promotion";
        #endregion Constants

        #region Dependencies
        
        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public IImageFetchingService ImageFetcher { get; private set; }
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        [Inject]
        public LoginContext LoginContext { get; private set; }
        [Inject]
        public NavigationOfferSetupSignal NavigationOfferSetupSignal { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        public override void Execute()
        {
            // Execute returns at once. The command is never retained, so it ends before
            // InnerExecute runs, and nothing happens if billing initialization never resolves.
            ShopModel.BillingInitializationPromise.Then(InnerExecute);
        }

        //-------------------------------------------------------------------------------------------------------------
        public void InnerExecute()
        {
            var logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            NavigationOffer navigationOffer = LoginContext.LoginResponse.NavigationOffer;
            
            // Without an image there is nothing to show, so the offer is dropped silently.
            if (navigationOffer == null || string.IsNullOrEmpty(navigationOffer.NavigationImageURL))
            {
                return;
            }

            if (navigationOffer.NavigationAction == NavigationActionType.Promotion)
            {
                // For a promotion, RedirectionURL is compared against each popup's PromoPopupID. A
                // missing popup list, or no match, logs an error and drops the offer.
                if (LoginContext.LoginResponse.PromotionalPopups == null || LoginContext.LoginResponse.PromotionalPopups.FirstOrDefault(promo => promo.PromoPopupID == navigationOffer.RedirectionURL) == null)
                {
                    logger.Log(NAV_PROMO_ERROR, LogLevelType.Error);
                    return;
                }
            }

            // SaleTimer receives the offer's EndTime and the server time translator. Offers
            // without a timer get null.
            SaleTimer timer = navigationOffer.HasTimer ? new SaleTimer(TimerRunner, ServerTimeTranslator, navigationOffer.EndTime) : null;
            NavigationOfferWrapper wrapper = new NavigationOfferWrapper(navigationOffer, timer);
            IPromise<Sprite> spritePromise = ImageFetcher.LoadImage(navigationOffer.NavigationImageURL, 50);
            // The signal fires only after the image loads successfully. No fail handler is
            // attached, so a failed load leaves the offer undispatched.
            spritePromise.Then(sprite =>
                {
                    wrapper.NavigationSprite = sprite;
                    NavigationOfferSetupSignal.Dispatch(wrapper);
                });
        }
    }
}
