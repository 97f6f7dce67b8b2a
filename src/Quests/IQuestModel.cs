/*
 * Stores building-upgrade quest data and answers queries built on it. SetBuildingUpgradeData
 * (optionally silent) replaces the data and AddBuildingUpdateData adds one entry; entries are then
 * read back by building index, by quest type, as an array, or as a collection. The model also
 * tracks affordability counts, the active progression quest and fix-quest count, and the pricing
 * and timing helpers for gem-filler, discount and quick-recovery quests, with recovery times
 * passed as long values.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.Economy;

namespace BoardKings.Quests
{
    public interface IQuestModel
    {
        bool QuestMenuOpen { get; set; }

        Signal ActiveProgressionQuestChanged { get; }

        void SetBuildingUpgradeData(BuildingUpgradeData[] buildingUpgradeData, bool silent = false);
        void AddBuildingUpdateData(BuildingUpgradeData buildingUpgradeData);
        BuildingUpgradeData[] CopyBuildingUpgradeData();
        /// <summary>
        /// Try pattern: the bool result says whether the out value was filled for this building
        /// index.
        /// </summary>
        bool TryGetBuildingUpgradeData(int buildingIndex, out BuildingUpgradeData buildingUpgradeData);
        BaseQuestData GetFirstQuestByType(QuestType type);
        bool IsRebuilding(int buildingIndex);
        bool TryGetQuickExpansionBuilding(int buildingIndex, out BuildingUpgradeData buildingData);
        /// <summary>
        /// Takes a byte index, unlike the int used by TryGetQuickExpansionBuilding.
        /// </summary>
        bool IsQuickExpansionBuilding(byte buildingIndex);
        ICollection<BuildingUpgradeData> BuildingUpgradesData { get; }

        void UpdateAffordableQuestsCount();
        int AffordableQuestsCount { get; }
        BuildingUpgradeData CheapestUnaffordableQuest { get; }
        bool HasQuestData { get; }

        BuildingUpgradeData ActiveProgressionQuest { get; }
        int FixQuestsCount { get; }
        int ProgressionPercentage { get; }
        void SetGemQuestStart(UpgradeWithGemsSettings upgradeWithGemsDependencySettings);
        bool GemQuestPreconditionMet();
        bool CanPlayerAffordGemFillerQuest(BaseQuestData quest);
        float GemQuestPricePrecentage();
        BuildingAffordableType GetUpgradeAffordability(BaseQuestData upgrade);
        bool IsDiscountQuestValid(BuildingUpgradeData upgrade);
        int CalculateQuickRecoveryQuestCurrentPrice(BuildingFormula formula, BuildingUpgradeData upgradeData, long totalWaitTime);
        /// <summary>
        /// startTime defaults to 0; the result is a long end time that TimeToRecoveryEnd and
        /// DidRecoveryTimerEnd take back.
        /// </summary>
        long CalculateQuickRecoveryEndTime(BuildingFormula formula, BuildingUpgradeData upgradeData, long startTime = 0);
        float GetRecoveryProgressNormalizedPercentage(long startTime, long totalWaitTime);
        System.TimeSpan TimeToRecoveryEnd(long endTime);
        bool DidRecoveryTimerEnd(long endTime);
        /// <summary>
        /// Needs the player's current resources alongside the quest to decide eligibility.
        /// </summary>
        bool IsEligibleForGemFiller(BaseQuestData upgrade, BKResource playerResources);
    }
}
