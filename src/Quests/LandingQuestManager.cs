/*
 * Tracks whether a police cop can be bought after a landing and runs that gem purchase.
 * UpdateLandingQuest records the price and availability, then dispatches
 * LandingQuestUpdatedSignal. PurchaseCop either asks the server to buy or opens an out-of-gems
 * popup. The server reply, success or failure, goes to OnCopPurchaseResponse, which dispatches a
 * negative gem change on success and sends analytics either way. CopBubbleClose sends a no-result
 * analytic when the bubble closes without a successful buy. The three private fields are the
 * shared state: UpdateLandingQuest sets the offer flag and price, and PurchaseCop sets the failure
 * flag that CopBubbleClose reads.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class LandingQuestManager : ILandingQuestManager
    {
        const string LOGGER_PREFIX = "LandingQuestManager";
        /// <summary>
        /// Trigger name set on the out-of-gems popup data that PurchaseCop opens.
        /// </summary>
        const string ANALYTIC_POLICE_QUEST_TRIGGER_BY_NAME = "PoliceQuest";

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public SendPoliceQuestAnalyticSignal SendPoliceQuestAnalyticSignal { get; set; }

        [Inject]
        public ResponseLandingQuestPurchaseSuccessSignal ResponseLandingQuestPurchaseSuccessSignal { get; set; }

        [Inject]
        public Player.Signals.PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; set; }
        
        private IJellyLogger _logger;

        private bool _hasCopToPurchase = false;
        /// <summary>
        /// Not reset when the offer clears, so later purchase callbacks and CopBubbleClose still
        /// report the last price.
        /// </summary>
        private int _copGemPrice = 0;
        /// <summary>
        /// Set only when PurchaseCop finds too few gems; CopBubbleClose then treats a close
        /// reported as purchased as not purchased.
        /// </summary>
        private bool _purchaseFailed = false;

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public bool HasCopToPurchase()
        {
            return _hasCopToPurchase;
        }

        public int CopGemPrice()
        {
            // Returns 0 rather than a stale price when no cop is on offer.
            if (!_hasCopToPurchase)
            {
                _logger.Log("asked for cop gem price while none avaible.", LogLevelType.Warn);
                return 0;
            }
            return _copGemPrice;
        }

        public void UpdateLandingQuest(LandingQuest landingQuest)
        {
            // Cleared first so a tutorial, a null quest or a non-police landing leaves no cop for
            // sale; the first two cases return before the signal is dispatched.
            _hasCopToPurchase = false;

            if (PlayerModel.IsOnTutorial) return;
            if (landingQuest == null) return;
            if (landingQuest.LandedBuildingType == BuildingType.Police)
            {
                // Only the premium currency part of the quest price is kept, e.g. a price of 5
                // gems gives 5.
                _copGemPrice = landingQuest.Price.PremiumCurrency;
                _hasCopToPurchase = true;
            }

            LandingQuestUpdatedSignal.Dispatch();
        }

        public void PurchaseCop()
        {
            _purchaseFailed = false;
            // Compares against the last price UpdateLandingQuest stored; if no police landing was
            // ever seen, that price is still 0.
            bool haveEnoughGems = ResourcesModel.PremiumCurrency >= _copGemPrice;
            if (haveEnoughGems)
            {
                // The offer is withdrawn and listeners are told before the server replies, so
                // HasCopToPurchase reports false while the request is pending.
                _hasCopToPurchase = false;
                LandingQuestUpdatedSignal.Dispatch();
                var promise = GameServerMediatorService.RequestLandingQuestPurchase();
                // Success and failure both route to OnCopPurchaseResponse; the price is read from
                // the field when the callback runs.
                promise.Then((response) => OnCopPurchaseResponse(response as ServerResponseLandingQuestPurchase, _copGemPrice, true));
                promise.Catch((response) => OnCopPurchaseResponse(null, _copGemPrice, false));
                
            } else
            {
                _purchaseFailed = true;
                ShowPopupData showPopupData = new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical);
                showPopupData.TriggerName = ANALYTIC_POLICE_QUEST_TRIGGER_BY_NAME;
                ShowPopupSignal.Dispatch(showPopupData);
            }
        }

        public void CopBubbleClose(bool purchased)
        {
            // A close counts as a purchase only if PurchaseCop did not fail for lack of gems; a
            // server failure leaves _purchaseFailed false.
            bool wasCopPurchased = purchased && !_purchaseFailed;
            if (!wasCopPurchased)
            {
                if (!PlayerModel.IsOnTutorial)
                {
                    PoliceQuestAnalyticParams analyticsParams = new PoliceQuestAnalyticParams();
                    // A null result marks a closed bubble with no purchase result, distinct from
                    // the true or false that OnCopPurchaseResponse sends.
                    analyticsParams.DidPurchaseSuccess = null;
                    analyticsParams.PriceInGems = _copGemPrice;
                    SendPoliceQuestAnalyticSignal.Dispatch(analyticsParams);
                }
            }

        }

        private void OnCopPurchaseResponse(ServerResponseLandingQuestPurchase response, int priceInGems, bool isPurchaseSuccess)
        {
            PoliceQuestAnalyticParams analyticsParams = new PoliceQuestAnalyticParams();
            analyticsParams.PriceInGems = priceInGems;
            analyticsParams.DidPurchaseSuccess = isPurchaseSuccess;

            if (isPurchaseSuccess)
            {
                // Negative amount, e.g. a price of 10 dispatches a change of -10 premium currency.
                BKResource cost = new BKResource() { PremiumCurrency = -priceInGems };
                PlayerResourcesModifiedSignal.Dispatch(cost);
                ResponseLandingQuestPurchaseSuccessSignal.Dispatch(response);
            }
            // Analytics are sent on both success and failure.
            SendPoliceQuestAnalyticSignal.Dispatch(analyticsParams);
        }

    }
}
