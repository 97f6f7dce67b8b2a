/*
 * Session event End_Quest_Completed; the constructor maps the bool to a trigger label, true giving
 * "QuestPanel" and false "Quest", and keeps the optional gem price, which may be null.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestCompleted : BaseBKAnalyticsSessionEvent
    {
        private const string TRIGGER_NAME_QUEST_PANEL = "QuestPanel";
        private const string TRIGGER_NAME_QUEST = "Quest";

        public BKAnalyticsEventLayoutQuestCompleted(bool fromQuestPanel, int? priceGems) : base("End_Quest_Completed") {
            TriggeredBy = fromQuestPanel ? TRIGGER_NAME_QUEST_PANEL : TRIGGER_NAME_QUEST;
            PriceGems = priceGems;
        }

        public string TriggeredBy { get; set; }
        public int? PriceGems { get; set; }
    }
}
