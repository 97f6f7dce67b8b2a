/*
 * Turns the progress bar entries from the login response into numbered levels and theme
 * thresholds. It answers progress queries by combining these with the board, quest and player
 * models. InitializeProgressBarData must run before the score properties and level lookups can
 * return non-zero or non-null results. Board initialization and quest changes are passed on
 * through ProgressionChangedSignal: true is sent once for the first board load and false for each
 * quest change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.LevelUp.Communication;
using BoardKings.Player;
using BoardKings.Progression.Communication;
using BoardKings.Progression.Data;
using BoardKings.Quests;
using BoardKings.Board.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;
using MideRel.Extensions;

namespace BoardKings.Progression
{
    public class ProgressionService : IProgressionService
    {
        #region Data members

        /// <summary>
        /// Owned here and exposed read-only so listeners such as the progress bar mediator can
        /// subscribe.
        /// </summary>
        private Signal<bool> _progressionChangedSignal = new Signal<bool>();

        private List<ProgressBarLevel> _progressBarLevels;
        
        /// <summary>
        /// Theme entries in ascending score order, since they are filtered from the already sorted
        /// list.
        /// </summary>
        private List<ProgressBarEntry> _themeScores;
        
        #endregion
        
        #region Properties

        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IQuestModel QuestModel { get; private set; }
        [Inject]
        public ILoginSettingsModel LoginSettingModel { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public OwnBoardDataInitializedSignal OwnBoardDataInitializedSignal { get; private set; }
        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }
        
        public int NextProgressionScore
        {
            get
            {
                if (_progressBarLevels.IsNullOrEmpty())
                {
                    return 0;
                }
                
                // The score needed for the level after the board's progression level. It is 0 when
                // the levels are not built or that level does not exist, for example past the last
                // level.
                ProgressBarLevel nextLevel = _progressBarLevels.FirstOrDefault(entry => entry.Level == BoardModel.ProgressionLevel + 1);
                return nextLevel != null ? nextLevel.Score : 0;
            }
        }

        public int CurrentProgressionScore
        {
            get
            {
                if (_progressBarLevels.IsNullOrEmpty())
                {
                    return 0;
                }

                // The score at which the current level began, which is the score of its LevelUp
                // entry.
                ProgressBarLevel nextLevel = _progressBarLevels.FirstOrDefault(entry => entry.Level == BoardModel.ProgressionLevel);
                return nextLevel != null ? nextLevel.Score : 0;
            }
        }

        public int CurrentScore => PlayerModel.Score;

        public BuildingType ActiveProgressionType
        {
            get
            {
                BuildingUpgradeData activeProgressionQuest = QuestModel.ActiveProgressionQuest;
                // Empty is returned both when no progression quest is active and when the quest's
                // building is not on the board.
                if (activeProgressionQuest == null)
                    return BuildingType.Empty;
                var activeDependencyBuilding = BoardModel.GetBuildingById(activeProgressionQuest.BuildingIndexToUpgrade);
                if (activeDependencyBuilding == null)
                    return BuildingType.Empty;
                return activeDependencyBuilding.Type;
            }
        }

        public BuildingUpgradeData ActiveProgressionQuest => QuestModel.ActiveProgressionQuest;

        public int? ScoreToUnlockNextTheme => GetScoreToUnlockNextTheme();

        private int? GetScoreToUnlockNextTheme()
        {
            if (_themeScores == null)
            {
                return null;
            }

            // Finds the first theme score strictly above the player's score. For example, themes
            // at 100 and 300 with a score of 100 give 300. The result is null once every theme is
            // passed.
            ProgressBarEntry themeToUnlock =
                _themeScores.FirstOrDefault(entry => entry.Score > CurrentScore);
            return themeToUnlock?.Score;
        }

        public Signal<bool> ProgressionChangedSignal => _progressionChangedSignal;

        #endregion
        
        #region Initialization Methods
        
        [PostConstruct]
        public void Initialize()
        {
            OwnBoardDataInitializedSignal.AddListener(OnBoardInitialized);
            QuestDataChangedSignal.AddListener(OnQuestDataChanged);
        }
        
        public void InitializeProgressBarData(ServerResponseLogin loginResponse)
        {
            // A response without progress bar data leaves any previously built levels and themes
            // unchanged.
            if (loginResponse?.ProgressBar == null || loginResponse.ProgressBar.ProgressBarEntries == null)
            {
                return;
            }

            // Sorting by score is required because levels are numbered, and rewards grouped, in
            // list order.
            List<ProgressBarEntry> _progressBarEntries = loginResponse.ProgressBar.ProgressBarEntries.OrderBy(entry => entry.Score).ToList();
            // The owned board's level is used as the starting level number when present; otherwise
            // the plain board's level is used.
            BoardData userBoardData = loginResponse.OwnedBoard ?? loginResponse.Board;
            CreateProgressBarLevelsList(_progressBarEntries, userBoardData.PLevel);
            _themeScores = _progressBarEntries.Where(entry => entry.PerkType == UpgradePerkType.Theme).ToList();
        }
        
        #endregion

        #region Event Handlers
        
        /// <summary>
        /// Each LevelUp entry opens a new level, numbered upward from the starting level. Other
        /// entries join the most recent level, and any entries before the first LevelUp are
        /// dropped. For example, starting at 3 with LevelUp 10, Theme 15, LevelUp 20 gives level 3
        /// (score 10, two rewards) and level 4 (score 20).
        /// </summary>
        private void CreateProgressBarLevelsList(List<ProgressBarEntry> progressBarEntries, int level)
        {
            _progressBarLevels = new List<ProgressBarLevel>();
            ProgressBarLevel currentProgressBarLevel = null;
            int boardLevel = level;

            for (var i = 0; i < progressBarEntries.Count; i++)
            {
                if (progressBarEntries[i].PerkType == UpgradePerkType.LevelUp)
                {
                    currentProgressBarLevel = new ProgressBarLevel()
                    {
                        RewardsInLevel = new List<ProgressBarEntry>() {progressBarEntries[i]},
                        Level = boardLevel++,
                        Score = progressBarEntries[i].Score
                    };
                    _progressBarLevels.Add(currentProgressBarLevel);
                }
                else if(currentProgressBarLevel != null)
                {
                    currentProgressBarLevel.RewardsInLevel.Add(progressBarEntries[i]);
                }
            }
        }
        
        private void OnQuestDataChanged()
        {
            ProgressionChangedSignal.Dispatch(false);
        }
        
        private void OnBoardInitialized()
        {
            ProgressionChangedSignal.Dispatch(true);
            // Unsubscribes after the first dispatch, so true is sent only for the first board
            // initialization.
            OwnBoardDataInitializedSignal.RemoveListener(OnBoardInitialized);
        }

        #endregion
        
        public int GetProgressionLevel()
        {
            // Reads the board's own progression level, which the mediator compares with the level
            // the view shows.
            return BoardModel.OwnProgressionLevel;
        }

        public int GetLevelProgress()
        {
            return CalculateProgressionPercentage();
        }
        
        public List<ProgressBarLevel> GetProgressBarLevelsFromLevel(int level, int numOfLevels)
        {
            if (_progressBarLevels.IsNullOrEmpty())
            {
                // Returns null, not an empty list, when the levels were never built or the level
                // is not found.
                return null;
            }

            int levelIndex = _progressBarLevels.FindIndex(entry => entry.Level == level);
            if (levelIndex < 0)
            {
                return null;
            }
            
            // Returns the requested count when that many levels remain from the match. Otherwise
            // it returns every level from the match to the end. For example, with five levels, a
            // match at index 3 and a request for 4, it returns two.
            if (_progressBarLevels.Count >= levelIndex + numOfLevels)
            {
                return _progressBarLevels.GetRange(levelIndex, numOfLevels);
            }

            List<ProgressBarLevel> progressBarLevels= _progressBarLevels.Where(entry => entry.Level >= level).OrderBy(entry => entry.Level).ToList();
            return progressBarLevels;
        }

        private int CalculateProgressionPercentage()
        {
            // Without an active progression quest the bar shows 0.
            if (ActiveProgressionQuest == null)
            {
                return 0;
            }
            
            int currentScore = CurrentScore;
            int progressionScore = CurrentProgressionScore;
            int nextProgressionScore = NextProgressionScore;
            
            // An integer percentage of the way through the current level, truncated. For example,
            // level start 100, next level 300 and score 200 give (200-100)*100/200 = 50. A zero or
            // negative span gives 0, and a score outside the span is not clamped.
            int currentLevelScore = nextProgressionScore - progressionScore;
            return currentLevelScore > 0
                ? ((currentScore - progressionScore) * 100) / currentLevelScore
                : 0;
        }
    }
}
