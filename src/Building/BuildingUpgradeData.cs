/*
 * Extends the base quest data with quick recovery, score and discount fields for a building
 * upgrade, and can build an identity string or copy itself.
 */
using BoardKings.Economy;

namespace BoardKings.Building
{
    public class BuildingUpgradeData : BaseQuestData
    {
        public long? QuickRecoveryStartedTimeStamp { get; set; }
        public int QuickRecoveryTargetLevel { get; set; }
        public int MinimumProgress { get; set; }
        public int MinimumScoreRequired { get; set; }
        public int TargetScore { get; set; }
        public BKResource? DiscountedPrice { get; set; }
        public bool FakePoliceBuilding { get; set; }

        #region public functions
        /// <summary>
        /// Joins the building index, the quest type text and three colon-separated progress values;
        /// for example, index 3 with progress 0, 10 and 4 gives "3", then the type text, then
        /// ":0:10:4".
        /// </summary>
        public string GenerateUniqueString()
        {
            var uniqueString = string.Empty;
            uniqueString += BuildingIndexToUpgrade;
            uniqueString += QuestType.ToString();
            uniqueString += ":" + MinimumProgress;
            uniqueString += ":" + TargetProgress;
            uniqueString += ":" + CurrentProgress;
            return uniqueString;
        }

        /// <summary>
        /// The copy carries only the fields set in this initializer; QuickRecoveryStartedTimeStamp,
        /// QuickRecoveryTargetLevel, TargetScore, DiscountedPrice and FakePoliceBuilding keep their
        /// defaults in it.
        /// </summary>
        public BuildingUpgradeData Clone()
        {
            var clone = new BuildingUpgradeData { Price = Price, BuildingIndexToUpgrade = BuildingIndexToUpgrade, CurrentProgress = CurrentProgress,
                MinimumProgress = MinimumProgress, QuestType = QuestType, TargetProgress = TargetProgress, MinimumScoreRequired =MinimumScoreRequired,
                State = State
            };
            return clone;
        }
        #endregion
    }
}
