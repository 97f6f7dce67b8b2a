/*
 * Plain data holder for one quest on a building: prices as BKResource values, a QuestType and
 * QuestState, progress counters and item counts, carrying Newtonsoft.Json attributes for JSON
 * handling.
 */
using BoardKings.Economy;
using BoardKings.Player;
using Newtonsoft.Json;

namespace BoardKings.Building
{
    public class BaseQuestData
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public byte BuildingIndexToUpgrade { get; set; }
        
        public BKResource NewPassByValue { get; set; }

        public BKResource CurrentPassByValue { get; set; }

        public BKResource Price { get; set; }

        /// <summary>
        /// Nullable, unlike the other prices, so a quest may carry no gem price at all.
        /// </summary>
        public BKResource? FullGemPrice { get; set; }
        
        public QuestType QuestType { get; set; }

        public int CurrentProgress { get; set; }

        public int TargetProgress { get; set; }

        public int QuestItemsRequired { get; set; }

        public int QuestItemsBalance { get; set; }

        public bool Enabled { get; set; }
        
        public virtual bool IsOccupied { get; private set; }

        public QuestState State { get; set; }
    }
}
