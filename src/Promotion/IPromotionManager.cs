/*
 * Controls promotion popups in two forms: a sequential set built by InitializeSequentialPopups and
 * exposed as SequentialPromotions, and standalone popups created one at a time. Promotions are
 * addressed by string id, and each show call passes what triggered it.
 */
using BoardKings.Analytics;
using BoardKings.LoginSettings;
using UnityEngine;

namespace BoardKings.Promotion
{
    public interface IPromotionManager
    {
        PromotionWrapper[] SequentialPromotions { get; }

        void InitializeSequentialPopups(PromotionPopupData[] promotionsData);
        /// <summary>
        /// isReusable defaults to false; SetIsReusable can change it later by promotion id.
        /// </summary>
        PromotionWrapper InitializeStandalonePopup(PromotionPopupData promotionPopupData, bool isReusable = false);
        void SetIsReusable(string promotionId, bool isReusable);
        void ShowPromotion(string promotionId, PromotionTriggerByType triggerBy, bool isSequential = false);
        void ShowNextPromotion(PromotionTriggerByType triggerBy);
    }
}
