/*
 * Holds the player's building quests keyed by building index and derives summary values from them.
 * SetBuildingUpgradeData replaces the whole set and AddBuildingUpdateData inserts or overwrites
 * one entry. Both then recompute the active progression quest, the repair count and the
 * progression level, and dispatch QuestDataChangedSignal unless told to stay silent. Affordability
 * is refreshed separately by UpdateAffordableQuestsCount, which uses key prices and the gem-filler
 * rules configured through SetGemQuestStart. The quick-recovery helpers price and time a rebuild
 * from the server clock in ticks.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Player;
using BoardKings.Scriptables;
using UnityEngine;
using BoardKings.Board;
using BoardKings.Timing;
using TimeSpan = System.TimeSpan;
using BoardKings.Economy;
using strange.extensions.signal.impl;
using BoardKings.Progression;
using BoardKings.LoginSettings;
using BoardKings.Quests.Signals;

namespace BoardKings.Quests
{
    public class QuestModel : IQuestModel
    {
        #region Dependancies

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IProgressionService ProgressionService { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// The first stored quest, in dictionary order, whose type is Dependency, CityUpgrade or
        /// NewLayout; null when there is none.
        /// </summary>
        public BuildingUpgradeData ActiveProgressionQuest { get; private set; }

        public bool QuestMenuOpen { get; set; }

        /// <summary>
        /// The number of Repair entries in the last array given to UpdateQuestsData; zero during
        /// the tutorial.
        /// </summary>
        public int FixQuestsCount { get; private set; }

        public int ProgressionPercentage { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Dispatched only when QuestsAreTheSame reports that the active progression quest differs
        /// from the previous one.
        /// </summary>
        private readonly Signal _activeProgressionQuestChanged = new Signal();

        /// <summary>
        /// Null until the first set or add call. Lookups such as TryGetBuildingUpgradeData read it
        /// directly, so they need that call first.
        /// </summary>
        private Dictionary<byte, BuildingUpgradeData> _upgradeDataByBuildingIndex;
        /// <summary>
        /// Null until SetGemQuestStart. GemQuestPricePrecentage is reached only through
        /// IsEligibleForGemFiller, after GemQuestPreconditionMet has confirmed the settings are
        /// set.
        /// </summary>
        private UpgradeWithGemsSettings _upgradeWithGemsDependencySettings;

        #endregion

        #region Events

        public Signal ActiveProgressionQuestChanged { get { return _activeProgressionQuestChanged; } }

        #endregion

        #region Properties

        public int AffordableQuestsCount { get; private set; }

        public BuildingUpgradeData CheapestUnaffordableQuest { get; private set; }

        public ICollection<BuildingUpgradeData> BuildingUpgradesData
        {
            get { return _upgradeDataByBuildingIndex.Values; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Duplicates keep the first entry per index, so two entries for index 4 store only the
        /// first. UpdateQuestsData still receives the full array, so FixQuestsCount counts
        /// duplicate Repair entries. The silent flag suppresses only QuestDataChangedSignal, not
        /// ActiveProgressionQuestChanged.
        /// </summary>
        public void SetBuildingUpgradeData(BuildingUpgradeData[] buildingUpgradeData, bool silent = false)
        {
            var concurrentQuests = buildingUpgradeData.GroupBy(data => data.BuildingIndexToUpgrade)
            .Select(group => group.First()).ToDictionary(data => data.BuildingIndexToUpgrade);
            _upgradeDataByBuildingIndex = concurrentQuests;

            UpdateQuestsData(buildingUpgradeData);

            if (!silent)
            {
                QuestDataChangedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Here the last entry for an index wins, unlike SetBuildingUpgradeData. The dictionary is
        /// created on first use, and the signal is always dispatched.
        /// </summary>
        public void AddBuildingUpdateData(BuildingUpgradeData buildingUpgradeData)
        {

            if (_upgradeDataByBuildingIndex == null)
            {
                _upgradeDataByBuildingIndex = new Dictionary<byte, BuildingUpgradeData>();
            }

            _upgradeDataByBuildingIndex[buildingUpgradeData.BuildingIndexToUpgrade] = buildingUpgradeData;
            var allQuests = _upgradeDataByBuildingIndex.Values.ToArray();
            UpdateQuestsData(allQuests);

            QuestDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// The active quest comes from the dictionary, while the parameter feeds only the repair
        /// count. The old active quest is captured first so the change check compares before and
        /// after.
        /// </summary>
        private void UpdateQuestsData(BuildingUpgradeData[] buildingsUpdateData)
        {
            var oldActiveProgressionQuest = ActiveProgressionQuest;
            ActiveProgressionQuest = _upgradeDataByBuildingIndex.Values
                .FirstOrDefault(quest => quest.QuestType == QuestType.Dependency
                || quest.QuestType == QuestType.CityUpgrade || quest.QuestType == QuestType.NewLayout);

            if (!QuestsAreTheSame(oldActiveProgressionQuest, ActiveProgressionQuest))
            {
                ActiveProgressionQuestChanged.Dispatch();
            }

            FixQuestsCount = CalculateFixQuestsAmount(buildingsUpdateData);
            ProgressionPercentage = ProgressionService.GetProgressionLevel();
        }

        /// <summary>
        /// Two nulls count as equal and a single null as different. Otherwise the index, the type
        /// and the three progress fields are compared, so a new object with identical values raises
        /// no change.
        /// </summary>
        private bool QuestsAreTheSame(BuildingUpgradeData firstQuest, BuildingUpgradeData secondQuest)
        {
            if (firstQuest == null && secondQuest == null)
            {
                return true;
            }
            if (firstQuest == null || secondQuest == null)
            {
                return false;
            }
            return firstQuest.BuildingIndexToUpgrade == secondQuest.BuildingIndexToUpgrade
                && firstQuest.QuestType == secondQuest.QuestType
                && firstQuest.MinimumProgress == secondQuest.MinimumProgress
                && firstQuest.TargetProgress == secondQuest.TargetProgress
                && firstQuest.CurrentProgress == secondQuest.CurrentProgress;
        }

        /// <summary>
        /// Returns an empty array before any data exists, otherwise a new array, so resizing it
        /// leaves the dictionary untouched.
        /// </summary>
        public BuildingUpgradeData[] CopyBuildingUpgradeData()
        {
            if (!HasQuestData)
            {
                return new BuildingUpgradeData[0];
            }

            var dataCopy = new BuildingUpgradeData[_upgradeDataByBuildingIndex.Count];
            _upgradeDataByBuildingIndex.Values.CopyTo(dataCopy, 0);
            return dataCopy;
        }

        public bool TryGetBuildingUpgradeData(int buildingIndex, out BuildingUpgradeData buildingUpgradeData)
        {
            // The cast to byte wraps in an unchecked context, so 260 looks up index 4.
            return _upgradeDataByBuildingIndex.TryGetValue((byte)buildingIndex, out buildingUpgradeData);
        }

        public BaseQuestData GetFirstQuestByType(QuestType type)
        {
            return _upgradeDataByBuildingIndex.Values.FirstOrDefault(quest => quest.QuestType == type);
        }

        /// <summary>
        /// A building counts as rebuilding only when it has an entry with a positive
        /// QuickRecoveryStartedTimeStamp; null or zero means no rebuild.
        /// </summary>
        public bool IsRebuilding(int buildingIndex)
        {
            BuildingUpgradeData data;
            var idAvailable = TryGetBuildingUpgradeData(buildingIndex, out data);
            return idAvailable && data.QuickRecoveryStartedTimeStamp != null && data.QuickRecoveryStartedTimeStamp > 0;
        }

        public bool IsQuickExpansionBuilding(byte buildingIndex)
        {
            BuildingUpgradeData buildingData;
            return TryGetQuickExpansionBuilding(buildingIndex, out buildingData);
        }

        /// <summary>
        /// Returns true only for QuickExpansion; for other types, buildingData still holds the
        /// found entry.
        /// </summary>
        public bool TryGetQuickExpansionBuilding(int buildingIndex, out BuildingUpgradeData buildingData)
        {
            if (TryGetBuildingUpgradeData(buildingIndex, out buildingData))
            {
                return buildingData.QuestType == QuestType.QuickExpansion;
            }

            return false;
        }

        public bool HasQuestData
        {
            get
            {
                return _upgradeDataByBuildingIndex != null;
            }
        }

        private BuildingData GetBuildingData(BuildingUpgradeData upgradeData)
        {
            return upgradeData == null ? null : BoardModel.GetBuildingById(upgradeData.BuildingIndexToUpgrade);
        }

        /// <summary>
        /// Off the own board, with no data, or during a transition, the count is zeroed and the
        /// method returns early, leaving CheapestUnaffordableQuest untouched.
        /// </summary>
        public void UpdateAffordableQuestsCount()
        {
            if (!BoardModel.IsOwnBoard || _upgradeDataByBuildingIndex == null || PlayerModel.IsInTransition)
            {
                AffordableQuestsCount = 0;
                return;
            }

            CheapestUnaffordableQuest = null;
            int affordableQuestCount = 0;

            foreach (BuildingUpgradeData quest in _upgradeDataByBuildingIndex.Values)
            {
                if (quest.State != QuestState.Available)
                {
                    continue;
                }

                BuildingData buildingData = GetBuildingData(quest);
                // A quest type whose byte value is 0 is grouped with Repair. Such quests count
                // only while their building is unoccupied.
                var isBuildOrRepairQuest = (byte)quest.QuestType == 0 || quest.QuestType == QuestType.Repair;
                bool isValidBuildOrRepairQuest = isBuildOrRepairQuest && buildingData.OccupiedBy == null;
                // Dependency and CityUpgrade quests count only once CurrentProgress has reached
                // TargetProgress.
                var isValidDependencyQuest = (quest.QuestType == QuestType.Dependency
                                              || quest.QuestType == QuestType.CityUpgrade)
                                          && !(quest.CurrentProgress < quest.TargetProgress);

                if (!isValidBuildOrRepairQuest && !isValidDependencyQuest)
                {
                    continue;
                }

                BuildingAffordableType affordableType = GetUpgradeAffordability(quest);

                if (affordableType == BuildingAffordableType.Affordable)
                {
                    affordableQuestCount++;
                    continue;
                }

                // Quests that are not plainly affordable, including those affordable with gems,
                // become the candidate only if their building is free and their key price is
                // strictly lower. Prices 50 then 30 pick 30, and on a tie the earlier quest stays.
                if (buildingData.OccupiedBy != null || (CheapestUnaffordableQuest != null
                        && quest.Price.Keys >= CheapestUnaffordableQuest.Price.Keys))
                {
                    continue;
                }

                CheapestUnaffordableQuest = quest;
            }

            AffordableQuestsCount = affordableQuestCount;
        }

        public float GemQuestPricePrecentage()
        {
            return _upgradeWithGemsDependencySettings.PricePrecentageToAllowUpgrades;
        }

        public void SetGemQuestStart(UpgradeWithGemsSettings upgradeWithGemsDependencySettings)
        {
            _upgradeWithGemsDependencySettings = upgradeWithGemsDependencySettings;
        }

        /// <summary>
        /// Needs gem settings and an own progression level of at least PLevel.
        /// </summary>
        public bool GemQuestPreconditionMet()
        {
            if (_upgradeWithGemsDependencySettings == null)
            {
                return false;
            }
            return BoardModel.OwnProgressionLevel >= _upgradeWithGemsDependencySettings.PLevel;
        }

        /// <summary>
        /// Only type-0, Repair and CityUpgrade quests qualify. A quest passes when keys cover the
        /// price, or when it is gem-filler eligible and the player's gems cover the missing-gem
        /// amount that LoginSettingsModel derives from keys held, keys needed and the full gem
        /// price.
        /// </summary>
        public bool CanPlayerAffordGemFillerQuest(BaseQuestData quest)
        {
            if (!HasGemFillterQuestAvailable(quest))
            {
                return false;
            }

            BKResource playerResources = ResourcesModel.GetPlayerResourcesClone();

            return quest.Price.Keys <= playerResources.Keys ||
                   (IsEligibleForGemFiller(quest, playerResources)
                    && playerResources.PremiumCurrency >= LoginSettingsModel.GetMissingGems(playerResources.Keys,
                        quest.Price.Keys, quest.FullGemPrice.Value.PremiumCurrency));
        }

        /// <summary>
        /// A null quest counts as affordable. The gem option is withheld during the tutorial or a
        /// transition.
        /// </summary>
        public BuildingAffordableType GetUpgradeAffordability(BaseQuestData upgrade)
        {
            BKResource playerResources = ResourcesModel.GetPlayerResourcesClone();

            if (upgrade == null || playerResources.Keys >= upgrade.Price.Keys)
            {
                return BuildingAffordableType.Affordable;
            }

            if (PlayerModel.IsOnTutorial || PlayerModel.IsInTransition)
            {
                return BuildingAffordableType.NotAffordable;
            }

            return IsEligibleForGemFiller(upgrade, playerResources) ? BuildingAffordableType.AffordableWithGems
                : BuildingAffordableType.NotAffordable;
        }

        /// <summary>
        /// The player must be short of keys while still holding at least the configured fraction of
        /// the price. With a price of 100 and a setting of 0.8, holding 80 to 99 keys qualifies,
        /// provided a full gem price exists.
        /// </summary>
        public bool IsEligibleForGemFiller(BaseQuestData upgrade, BKResource playerResources)
        {
            return playerResources.Keys < upgrade.Price.Keys &&
                   GemQuestPreconditionMet() &&
                   playerResources.Keys >= upgrade.Price.Keys * GemQuestPricePrecentage() &&
                   upgrade.FullGemPrice != null;
        }

        /// <summary>
        /// True when the building attached to the player's current board index is the quest's
        /// building.
        /// </summary>
        public bool IsDiscountQuestValid(BuildingUpgradeData upgrade)
        {
            byte ownMainIndex = BoardModel.GetAttachedBuilding(PlayerModel.CurrentOnBoardIndex).BuildingIndex;
            byte upgradeIndex = upgrade.BuildingIndexToUpgrade;
            return ownMainIndex == upgradeIndex;
        }

        private bool HasGemFillterQuestAvailable(BaseQuestData quest)
        {
            return (byte)quest.QuestType == 0 || quest.QuestType == QuestType.Repair
                                              || quest.QuestType == QuestType.CityUpgrade;
        }

        private int CalculateFixQuestsAmount(BuildingUpgradeData[] buildingUpgradeData)
        {
            if (PlayerModel.IsOnTutorial)
            {
                return 0;
            }

            int result = 0;

            foreach (BuildingUpgradeData data in buildingUpgradeData)
            {
                if (data.QuestType == QuestType.Repair)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// The full price is the base price plus the target level times the per-level price, both
        /// in premium currency. With a base of 10, level 3 and 5 per level, that is 25. An
        /// unstarted rebuild pays 25, and one halfway done pays 12, because 12.5 is truncated. The
        /// result is clamped at 0.
        /// </summary>
        public int CalculateQuickRecoveryQuestCurrentPrice(BuildingFormula formula, BuildingUpgradeData upgradeData, long totalWaitTime)
        {
            int stonePrice = formula.QuickRecoveryBasePrice.PremiumCurrency;
            int woodPrice = upgradeData.QuickRecoveryTargetLevel * formula.QuickRecoveryFlatPricePerLevel.PremiumCurrency;
            int totalPrice = stonePrice + woodPrice;

            if (upgradeData.QuickRecoveryStartedTimeStamp == null || upgradeData.QuickRecoveryStartedTimeStamp <= 0)
            {
                return totalPrice;
            }

            var serverTime = ServerTimeTranslator.CurrentUtcServerTime;
            var timeNow = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(serverTime);
            var timePassed = timeNow - upgradeData.QuickRecoveryStartedTimeStamp.Value;
            var recoveryProgress = (double)timePassed / totalWaitTime;
            double inverseProgress = 1 - recoveryProgress;
            totalPrice = (int)(totalPrice * inverseProgress);

            return totalPrice < 0 ? 0 : totalPrice;
        }

        public long CalculateQuickRecoveryEndTime(BuildingFormula formula, BuildingUpgradeData upgradeData, long startTime = 0)
        {
            long recoveryDurationPerLevel = TimestampUtil.GetTicksFromSeconds(formula.QuickRecoverySecondsPerLevel);
            // With 60 seconds per level and target level 3, the end is startTime plus 180 seconds
            // in ticks. The default start of 0 yields just the duration.
            return startTime + recoveryDurationPerLevel * upgradeData.QuickRecoveryTargetLevel;
        }

        /// <summary>
        /// The result is not clamped: it exceeds 1 once the wait is over and is negative before the
        /// start.
        /// </summary>
        public float GetRecoveryProgressNormalizedPercentage(long startTime, long totalWaitTime)
        {
            var serverTime = ServerTimeTranslator.CurrentUtcServerTime;
            var timeNow = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(serverTime);
            var timePassed = timeNow - startTime;
            return (float)timePassed / totalWaitTime;
        }

        /// <summary>
        /// Negative once the end time has passed, which DidRecoveryTimerEnd treats as finished.
        /// </summary>
        public TimeSpan TimeToRecoveryEnd(long endTime)
        {
            return TimeSpan.FromTicks(endTime - TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(ServerTimeTranslator.CurrentUtcServerTime));
        }

        public bool DidRecoveryTimerEnd(long endTime)
        {
            return TimeToRecoveryEnd(endTime) <= TimeSpan.Zero;
        }

        #endregion
    }
}
