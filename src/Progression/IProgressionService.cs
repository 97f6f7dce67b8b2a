/*
 * Tracks the player's progression: current and next progression scores, the active progression
 * building type and quest, and progress-bar level data. InitializeProgressBarData is fed from the
 * server login response, and ProgressionChangedSignal carries a bool to listeners.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Progression.Data;
using BoardKings.Scriptables;
using strange.extensions.signal.impl;

namespace BoardKings.Progression
{
    public interface IProgressionService
    {
        int NextProgressionScore { get; }
        int CurrentProgressionScore { get; }
        int CurrentScore { get; }

        /// <summary>
        /// Nullable, so callers must handle the case where no value is available.
        /// </summary>
        int? ScoreToUnlockNextTheme { get; }
        Signal<bool> ProgressionChangedSignal { get; }

        BuildingType ActiveProgressionType { get; }
        BuildingUpgradeData ActiveProgressionQuest { get; }

        int GetProgressionLevel();
        int GetLevelProgress();
        /// <summary>
        /// Builds a run of progress-bar levels from a starting level and a count.
        /// </summary>
        List<ProgressBarLevel> GetProgressBarLevelsFromLevel(int level, int numOfLevels);
        void InitializeProgressBarData(Game.Communication.ServerResponseLogin loginResponse);
    }
}
