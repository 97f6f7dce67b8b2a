/*
 * Builds the Building_Upgrade session event from the building's state after the upgrade and, when
 * present, the quest data taken before the upgrade. The constructor fills location, level, type,
 * prices, trigger, quest type and rebuild timings. Fields that depend on the pre-upgrade data keep
 * their defaults when that data is null. The private building type enum picks a milestone event
 * for Facebook and AppsFlyer, such as "Finish Town-hall 3". Only town halls, airports, piggy banks
 * and police produce one; every other type returns null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BoardKings.Building;
using BoardKings.Quests;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventUpgradeBuilding : BaseBKAnalyticsSessionEvent
    {
        private const string FINISH_TOWN_HALLS_EVENT_FORMAT = "Finish Town-hall {0}";
        private const string FINISH_POLICE_EVENT_FORMAT = "Finish Police {0}";
        private const string FINISH_PIGGY_BANK_EVENT_FORMAT = "Finish Piggy-bank {0}";
        private const string FINISH_AIRPORT_EVENT_FORMAT = "Finish Airport {0}";

        /// <summary>
        /// Where the upgrade was started from; its name is stored in TriggeredBy.
        /// </summary>
        public enum TriggerType
        {
            QuestMenu,
            Board
        }
        
        public bool IsFix;
        public int BuildingLevel;
        public int PathTileId;
        public int BuildingTileId;

        [DefaultValue(0)]
        public long PriceCoins;
        
        [DefaultValue(0)]
        public long PriceCash;
        
        [DefaultValue(0)]
        public long PriceGems;
        
        public string BuildingType;
        public string TriggeredBy;
        public int NumberOfEligibleItems;
        
        /// <summary>
        /// Stays null when no quest type is passed in.
        /// </summary>
        [DefaultValue(null)]
        public string QuestType;
        
        /// <summary>
        /// Rebuild timings are passed through as given and may be null.
        /// </summary>
        public int? RebuildTimeLeft;
        
        public int? RebuildTimePassed;
        
        /// <summary>
        /// Filler percent and the original coin price are set only when pre-upgrade quest data
        /// exists, and stay null otherwise.
        /// </summary>
        public int? FillerPercent;
        
        public long? OriginalPriceCoins;

        /// <summary>
        /// Enum copy of the building type for the milestone switch, kept because the public
        /// BuildingType field holds an analytics string.
        /// </summary>
        private BuildingType _buildingType;

        public BKAnalyticsEventUpgradeBuilding(byte buildingTileIndex, byte buildingIndex, BuildingData newBuildingData, BuildingUpgradeRequestData preUpgradeQuestData, TriggerType triggerType, int affordableQuests, UpgradeQuestType? questType, int? rebuildTimeLeft, int? rebuildTimePassed) : base("Building_Upgrade")
        {
            // The byte indices widen to int with no change in value.
            PathTileId = buildingTileIndex;
            BuildingTileId = buildingIndex;
            // Level comes from the new building data, so it is the level after the upgrade.
            BuildingLevel = newBuildingData.Level;
            BuildingType = BuildingUtils.GetBuildingTypeForAnalytics(newBuildingData);
            _buildingType = newBuildingData.Type;
            // Without pre-upgrade data, IsFix stays false and all three prices stay 0.
            if (preUpgradeQuestData != null)
            {
                // Written in full because, inside this class, the bare name QuestType refers to
                // the string field declared above.
                IsFix = preUpgradeQuestData.BuildingUpgradeData.QuestType == BoardKings.Building.QuestType.Repair;
                // Logged prices come from VisualPrice, while OriginalPriceCoins below comes from
                // the upgrade data's own Price.
                PriceCoins = preUpgradeQuestData.VisualPrice.Keys;
                PriceCash = preUpgradeQuestData.VisualPrice.Cash;
                PriceGems = preUpgradeQuestData.VisualPrice.PremiumCurrency;
            }

            TriggeredBy = triggerType.ToString();
            NumberOfEligibleItems = affordableQuests;
            if (questType.HasValue)
            {
                // Only set when a quest type is given, so the field stays null otherwise.
                QuestType = questType.Value.ToString();
            }

            RebuildTimeLeft = rebuildTimeLeft;
            RebuildTimePassed = rebuildTimePassed;

            if (preUpgradeQuestData != null)
            {
                FillerPercent = preUpgradeQuestData.FillerPercent;
                OriginalPriceCoins = preUpgradeQuestData.BuildingUpgradeData.Price.Keys;
            }
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Written in full because the bare name BuildingType inside this class refers to the
            // string field.
            switch (_buildingType)
            {
                case BoardKings.Building.BuildingType.TownHall:
                    return NonMixPanelDictionaryDependencyRepresentation(FINISH_TOWN_HALLS_EVENT_FORMAT);
                case BoardKings.Building.BuildingType.Airport:
                    return NonMixPanelDictionaryDependencyRepresentation(FINISH_AIRPORT_EVENT_FORMAT);
                case BoardKings.Building.BuildingType.PiggyBank:
                    return NonMixPanelDictionaryDependencyRepresentation(FINISH_PIGGY_BANK_EVENT_FORMAT);
                case BoardKings.Building.BuildingType.Police:
                    return NonMixPanelDictionaryDependencyRepresentation(FINISH_POLICE_EVENT_FORMAT);
                default: 
                    return null;
            }
        }

        private Dictionary<string, object> NonMixPanelDictionaryDependencyRepresentation(string eventFormat)
        {
            var addedEventDictionary = new Dictionary<string, object>();
            // Example: a TownHall at BuildingLevel 3 gives "Finish Town-hall 3"; a Police building
            // at level 1 gives "Finish Police 1".
            addedEventDictionary[EVENT_NAME_ATTRIBUTE] = string.Format(eventFormat, BuildingLevel.ToString());
            return addedEventDictionary;
        }
    }
}
