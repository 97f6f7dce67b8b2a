/*
 * Handles the Cop offered on a landing quest: its gem price, purchase, and closing its bubble.
 */
using UnityEngine;

namespace BoardKings.Quests
{
    public interface ILandingQuestManager
    {
        bool HasCopToPurchase();
        int CopGemPrice();
        void UpdateLandingQuest(LandingQuest landingQuest);
        void PurchaseCop();
        void CopBubbleClose(bool purchased);
    }
}
