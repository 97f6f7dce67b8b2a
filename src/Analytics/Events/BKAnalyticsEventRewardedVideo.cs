/*
 * Records a rewarded video as Rewarded_Video: what started it, whether it finished, and the ad
 * provider. When a prize card exists, it also stores the card type plus one item type and amount
 * drawn from the card.
 */
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.VideoReward;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRewardedVideo : BaseBKAnalyticsSessionEvent
    {
        private const string EVENT_NAME = "Rewarded_Video";
        private const string UNKNOWN_PROVIDER_NAME = "Unknown provider";

        public BKAnalyticsEventRewardedVideo(RewardVideoSequenceTriggerType trigger, bool didComplete, CardData prizeCardData, string provider)
            : base(EVENT_NAME)
        {
            TriggeredBy = trigger.ToString();
            VideoComplete = didComplete;
            // A null provider is reported as Unknown provider, so this field is never null.
            Provider = provider ?? UNKNOWN_PROVIDER_NAME;

            if (prizeCardData != null)
            {
                CardType = prizeCardData.Type.ToString();
                ParseItemTypeAndAmount(prizeCardData);
            }
        }

        public string TriggeredBy { get; private set; }
        public string CardType { get; private set; }
        public bool VideoComplete { get; private set; }
        public string ItemType { get; private set; }
        public long ItemAmount { get; private set; }
        public string Provider { get; private set; }

        /// <summary>
        /// Cop cards report one Cops item. Other cards report only the first positive resource,
        /// checked in the order Keys, Energy, PremiumCurrency. For example, 0 Keys, 5 Energy and 10
        /// premium gives the Energy item with amount 5. If none is positive, ItemType stays null
        /// and ItemAmount stays 0.
        /// </summary>
        void ParseItemTypeAndAmount(CardData cardData)
        {
            // The enum is fully qualified because the CardType string property hides the enum name
            // inside this class.
            if (cardData.Type == BoardKings.Cards.CardType.Cop)
            {
                ItemType = "Cops";
                ItemAmount = 1;
            }
            else
            {
                BKResource reward = cardData.GainedResources;

                if (reward.Keys > 0)
                {
                    ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Keys);
                    ItemAmount = reward.Keys;
                }
                else if (reward.Energy > 0)
                {
                    ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Energy);
                    ItemAmount = reward.Energy;
                }
                else if (reward.PremiumCurrency > 0)
                {
                    ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Premium);
                    ItemAmount = reward.PremiumCurrency;
                }
            }
        }
    }
}
