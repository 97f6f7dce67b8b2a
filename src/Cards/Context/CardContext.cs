/*
 * Shared state about the current card-driven move and video reward details.
 * GetAnalyticsTriggeredBy returns "Card" while a go-to card is set, otherwise "Roll".
 */
using BoardKings.VideoReward;


namespace BoardKings.Cards.Context
{
    public class CardContext
    {
        public CardData ActiveGoToCard { get; set; }
        public bool IsCurrentMoveFromCard { get; set; }
        public string VideoProvider { get; set; }
        public RewardVideoSequenceTriggerType ParamSequenceTrigger { get; set; }
        
        public string GetAnalyticsTriggeredBy()
        {
            return ActiveGoToCard == null ? "Roll" : "Card";
        }
    }
}
