/*
 * Applies the server's reply to a building upgrade to the local models, then plays out the
 * follow-up presentation one step at a time. Execute first updates resources, score, building
 * level, income, landmark and population state, and reports analytics. It also records the
 * previous score and three landmark flags that the later steps read. It then chains fourteen step
 * methods with Promise.Sequence. Each step returns a promise, and the next step starts only when
 * the previous one resolves, so popups and animations appear one after another; steps that don't
 * apply return an already resolved promise. Failures in the chain are logged, and SyncFinalAction
 * runs whether the chain succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Audio;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.SelectTheme;
using BoardKings.Gatcha;
using BoardKings.GameCamera;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Signals;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Logs;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Themes.Signals;
using BoardKings.Timing;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BoardKings.Building.Commands
{
    /// <summary>
    /// Command run by the strange IoC framework, whose injector fills the [Inject] properties
    /// before Execute is called. The two parameters it works from are the server reply
    /// (ParamServerResponseBuildingUpgrade) and the request that produced it
    /// (ParamBuildingUpgradeRequestData).
    /// </summary>
    public class ResponseBuildingUpgradeCommand : Command
    {
        /// <summary>
        /// Passed as the Delay of the population indicator, but only when a key indicator is shown
        /// at the same position, so the population indicator starts after the key one.
        /// </summary>
        private const float RECOVERY_POPULATION_INDICATOR_DELAY = 2f;
        /// <summary>
        /// Delay handed to DelayedDispatcher before the town hall zoom runs and the main UI is
        /// hidden.
        /// </summary>
        private const float START_ZOOM_DELAY = 1.5f;
        /// <summary>
        /// Scale applied to the key reward indicator only; the population indicator keeps its
        /// default scale.
        /// </summary>
        private const float UPGRADE_BONUS_SCALE = 1.5f;
        /// <summary>
        /// Format string for any exception that rejects the step sequence; the exception fills the
        /// placeholder.
        /// </summary>
        private const string QUEST_SEQUENCE_FAILED = "Quest sequence failed e: {0}";

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IBoardExpansionService BoardExpansionService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }
        
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }
        
        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IPopulationService PopulationService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ITownHallService TownHallService { get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public BuildingFixedSignal BuildingFixedSignal { get; private set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; private set; }

        [Inject]
        public PreLevelUpSignal PreLevelUpSignal { get; private set; }

        [Inject]
        public LevelUpSignal LevelUpSignal { get; private set; }

        [Inject]
        public PresentThemeSelectionSignal PresentThemeSelectionSignal { get; private set; }

        /// <summary>
        /// Server reply for this upgrade; nearly every step reads its fields, and several of them
        /// are nullable and mean "no change" when absent.
        /// </summary>
        [Inject]
        public ServerResponseBuildingUpgrade ParamServerResponseBuildingUpgrade { get; private set; }

        /// <summary>
        /// Request that triggered the upgrade; its quest type decides which steps act, and
        /// IsFiredFromQuestMenu decides panel handling and the analytics trigger type.
        /// </summary>
        [Inject]
        public BuildingUpgradeRequestData ParamBuildingUpgradeRequestData { get; private set; }

        [Inject]
        public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        /// <summary>
        /// SyncBuildingDataChanged registers a one-time listener here and waits on it before the
        /// sequence moves on.
        /// </summary>
        [Inject]
        public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; set; }

        [Inject]
        public LandmarksCapUpdatedSignal LandmarksCapUpdatedSignal { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Runs a callback after a delay; used only for the town hall zoom.
        /// </summary>
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public LandmarksButtonUnlockedSignal LandmarksButtonUnlockedSignal { get; private set; }

        /// <summary>
        /// Score before ShowPopulationBuble overwrites PlayerModel.Score, so it must be captured
        /// first in Execute.
        /// </summary>
        private int _oldScore;
        /// <summary>
        /// Set by SyncOccupyScreenSpace when it closes the missions panel; ShouldReopenQuestPanel
        /// requires it, and ReopenQuestPanel clears it.
        /// </summary>
        private bool _causedQuestPanelToClose;

        /// <summary>
        /// The three landmark flags are computed once in Execute, before the sequence starts.
        /// SyncOccupyScreenSpace reads them to decide whether to clear the screen, and the later
        /// steps read them to decide which popups to show.
        /// </summary>
        private bool _isLandmarkFeatureUnlocked;
        private bool _isLandmarkButtonUnlocked;
        private bool _isLandmarkCapUpdated;

        /// <summary>
        /// True only when this upgrade crossed the unlock threshold. Example: threshold 100, old
        /// score 95, new score 102 gives true; an old score of 100 gives false, because the player
        /// was already past it.
        /// </summary>
        private bool IsGatchaCommingSoon => _oldScore < VendingMachineModel.BunniesToUnlockAmount && PlayerModel.Score >= VendingMachineModel.BunniesToUnlockAmount;

        public override void Execute()
        {
            // Must run before ShowPopulationBuble, which writes the new score into PlayerModel.
            _oldScore = PlayerModel.Score;
            // Taken before FinalizeUpgrade replaces the quest list later in the sequence, so
            // analytics gets the count from before this upgrade.
            int originalAffordableQuests = QuestModel.AffordableQuestsCount;
            byte buildingIndex = ParamServerResponseBuildingUpgrade.BuildingIndex;
            // Computes the key reward by comparing the reply's resources with the model. It must
            // therefore run before anything stores the new resources; it is also the only place
            // here where resources and score are written. When BoardOwnerScoreDelta is zero or
            // less it returns early and writes neither.
            ShowPopulationBuble(buildingIndex);
            // Dispatched after the score and resources above have been applied.
            PlayerDataChangedSignal.Dispatch();
            UpdateUpgradedBuilding(buildingIndex);
            UpdateBoardIncome();
            // Evaluated before UpdateLandmarksCap dispatches LandmarksCapUpdatedSignal, so it sees
            // the landmark service as it was before that dispatch.
            _isLandmarkFeatureUnlocked = IsLandmarkFeatureUnlocked();
            _isLandmarkCapUpdated = UpdateLandmarksCap();
            _isLandmarkButtonUnlocked = IsLandmarkButtonUnlocked();
            UpdatePopulationService();
            UpdateLandmarkRewardTimer();

            // Returns null for quest types with no mapped sound, and then nothing is played.
            string questSFX = ChooseQuestSFX(ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType);
            if (questSFX != null)
            {
                SFXManager.Play(questSFX, false, null);
            }

            // Level read before SetProgressionLevel, so the finish event reports the level that
            // was just completed.
            int currentProgressionLevel = BoardModel.ProgressionLevel;
            // The returned bool is used as "the level moved forward"; only then is the
            // finish-level event sent.
            bool isProgressionForwarded = BoardModel.SetProgressionLevel(ParamServerResponseBuildingUpgrade.PLevel);
            if (isProgressionForwarded)
            {
                ReportFinishLevelAnalytics(currentProgressionLevel);
            }

            BKAnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
            BKAnalyticsManager.ApplyServerSessionCommonProperties(ParamServerResponseBuildingUpgrade.AnalyticsProperties);
            ReportAnalyticsUpgradeBuilding(ParamBuildingUpgradeRequestData.BuildingUpgradeData as BuildingUpgradeData, originalAffordableQuests);
            ReportAnalyticsPersonData();

            // Order matters. The missions panel is closed before any animation starts. Board
            // expansion waits for the building animation, and quests are refreshed after both. The
            // town hall preparation, zoom, level-up popup and city upgrade popup act only for
            // CityUpgrade quests. The optional popups follow one at a time, and the panel is
            // reopened last.
            Promise.Sequence(SyncOccupyScreenSpace,
                    SyncBuildingDataChanged,
                    SyncBoardExpansionCheck,
                    SyncUpgradeFinalization,
                    SyncPrepareTownhall,
                    SyncCityHallZoom,
                    SyncLevelUp,
                    SyncCityUpgradeCheck,
                    SyncThemeSelectionCheck,
                    SyncRateUsCheck,
                    SyncGatchaComingCheck,
                    SyncLandmarkFeatureUnlock,
                    SyncLandmarkCapUpdate,
                    SyncReopenQuestPanel)

                .Catch(e => BKLoggingService.Log(string.Format(QUEST_SEQUENCE_FAILED, e), LogLevelType.Exception))
                .Finally(SyncFinalAction);
        }

        /// <summary>
        /// currentPLevel is the progression level held before this reply was applied.
        /// </summary>
        private void ReportFinishLevelAnalytics(int currentPLevel)
        {
            var finishPLevelEvent = new BKAnalyticsEventFinishLevel(currentPLevel);
            BKAnalyticsManager.SendAnonymousEvent(finishPLevelEvent);
        }

        /// <summary>
        /// True when the landmark feature cap is not yet reached and the server sent a positive
        /// cap. Example: cap 3 with the cap not reached gives true, while a cap of 0 or no cap
        /// gives false.
        /// </summary>
        private bool IsLandmarkFeatureUnlocked()
        {
            byte? landmarksCap = ParamServerResponseBuildingUpgrade.LandmarksCap;

            return !LandmarkService.IsLandmarksFeatureCapReached
                && landmarksCap.HasValue
                && landmarksCap.HasValue
                && landmarksCap.Value > 0;
        }

        /// <summary>
        /// A missing ShowLandmarkIcon counts as false.
        /// </summary>
        private bool IsLandmarkButtonUnlocked()
        {
            return ParamServerResponseBuildingUpgrade.ShowLandmarkIcon.HasValue
                && ParamServerResponseBuildingUpgrade.ShowLandmarkIcon.Value;
        }

        /// <summary>
        /// Shows a critical popup and holds the sequence until it closes. When the button is also
        /// unlocked, its signal is chained on the same close promise, so it fires only after the
        /// popup is dismissed.
        /// </summary>
        private IPromise SyncLandmarkFeatureUnlock()
        {
            if (_isLandmarkFeatureUnlocked)
            {
                var closePopupContext = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksUnlocked,
                    closePopupContext,
                    PopupPriorityType.Critical));

                if (_isLandmarkButtonUnlocked)
                {
                    closePopupContext.ClosedPromise.Then(() => LandmarksButtonUnlockedSignal.Dispatch());
                }

                return closePopupContext.ClosedPromise;
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Shows the cap update popup only when UpdateLandmarksCap reported a change, and waits for
        /// that popup to close.
        /// </summary>
        private IPromise SyncLandmarkCapUpdate()
        {
            if (_isLandmarkCapUpdated)
            {
                var closePopupContext = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksCapUpdate,
                    closePopupContext,
                    PopupPriorityType.Critical));

                return closePopupContext.ClosedPromise;
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Closes the missions panel only when the request came from an open quest menu and a later
        /// step will show an expansion, dependency building, rating, coming-soon or landmark popup.
        /// This step does not wait for the panel to close.
        /// </summary>
        private IPromise SyncOccupyScreenSpace()
        {
            if (ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu && QuestModel.QuestMenuOpen)
            {
                if (ParamServerResponseBuildingUpgrade.BoardExpansionState != null
                    || BuildingUtils.IsDependency(ParamServerResponseBuildingUpgrade.NewBuildingData.Type)
                    || ParamServerResponseBuildingUpgrade.RateUsShowPopup
                    || IsGatchaCommingSoon
                    || _isLandmarkFeatureUnlocked
                    || _isLandmarkCapUpdated)
                {
                    BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Missions, false);

                    _causedQuestPanelToClose = true;
                }
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// CityUpgrade quests skip the building refresh entirely. Town hall buildings are refreshed
        /// without waiting. Every other building holds the sequence until
        /// UpgradeAnimationCompleteSignal fires.
        /// </summary>
        private IPromise SyncBuildingDataChanged()
        {
            bool isOnCityUpgradeQuest = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isOnCityUpgradeQuest)
            {
                return Promise.Resolved();
            }

            bool isOnTownhallQuest = ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.TownHall ||
                                     ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.PermanentTownhall;
            Promise buildingDataChangePromise;
            if (isOnTownhallQuest)
            {
                // Town hall refreshes don't wait for UpgradeAnimationCompleteSignal, so the step
                // resolves at once.
                buildingDataChangePromise = Promise.Resolved() as Promise;
            }
            else
            {
                buildingDataChangePromise = new Promise();
                // Registered before the dispatch below, so a completion signal raised during that
                // dispatch is still caught.
                UpgradeAnimationCompleteSignal.AddOnce(buildingDataChangePromise.Resolve);
            }

            BuildingDataChangedSignal.Dispatch(ParamServerResponseBuildingUpgrade.BuildingIndex);
            return buildingDataChangePromise;
        }

        /// <summary>
        /// Refreshes quests, layout items and news only after the building animation and any board
        /// expansion have finished.
        /// </summary>
        private IPromise SyncUpgradeFinalization()
        {
            FinalizeUpgrade();
            return Promise.Resolved();
        }

        /// <summary>
        /// For CityUpgrade quests the handler of LevelUpSignal receives the promise, and this step
        /// waits until that handler resolves it.
        /// </summary>
        private IPromise SyncCityUpgradeCheck()
        {
            var levelUpPromise = new Promise();

            bool shouldShowLevelUpPopup = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (shouldShowLevelUpPopup)
            {
                LevelUpSignal.Dispatch(new LevelUpSignalContext
                {
                    PerksData = ParamServerResponseBuildingUpgrade.UpgradePerkPopupData,
                    UpgradeData = ParamBuildingUpgradeRequestData,
                    CallbackPromise = levelUpPromise
                });
            }
            else
            {
                levelUpPromise.Resolve();
            }

            return levelUpPromise;
        }

        /// <summary>
        /// Prepares the town hall for CityUpgrade quests only, before the zoom and level-up steps
        /// that follow it.
        /// </summary>
        private IPromise SyncPrepareTownhall()
        {
            bool shouldPrepareTownhall = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (shouldPrepareTownhall)
            {
                TownHallService.PrepareTownhall();
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// The promise from ZoomCameraOnTownHall is not returned, so this step resolves at once,
        /// and the delayed zoom runs while the following steps proceed.
        /// </summary>
        private IPromise SyncCityHallZoom()
        {
            bool shouldZoom = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (shouldZoom)
            {
                ZoomCameraOnTownHall();
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// PreLevelUpSignal goes out before the level-up popup is requested, and the step then
        /// waits for that popup to close. This popup uses Regular priority, whereas the other
        /// popups here use Critical.
        /// </summary>
        private IPromise SyncLevelUp()
        {
            IPromise levelPromise = Promise.Resolved();
            bool shouldShowLevelUp = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (shouldShowLevelUp)
            {
                PreLevelUpSignal.Dispatch();
                var closePopupContext = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LevelUp,
                    closePopupContext,
                    PopupPriorityType.Regular));

                return closePopupContext.ClosedPromise;
            }
            return levelPromise;
        }

        /// <summary>
        /// The promise returned here is resolved after the delay, which runs the FOV change chained
        /// on it.
        /// </summary>
        private IPromise ZoomCameraOnTownHall()
        {
            var promise = new Promise();

            DelayedDispatcher.Dispatch(() =>
                {
                    // The FOV change is chained inside the delayed callback and is triggered by
                    // the Resolve two lines below, after the UI has been hidden.
                    promise.ThenAll(() => GUICamera.ChangeFOV(GUICamera.ZOOM_OUT_VALUE));
                    TurnOffUI();
                    promise.Resolve();
                },
                START_ZOOM_DELAY);

            return promise;
        }

        /// <summary>
        /// Hides the main UI by passing false for all three visibility flags of the context.
        /// </summary>
        private void TurnOffUI()
        {
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, false, false));
        }

        /// <summary>
        /// Runs only when the reply carries an expansion state; the service receives the player's
        /// new tile position as well and returns the promise the sequence waits on.
        /// </summary>
        private IPromise SyncBoardExpansionCheck()
        {
            return ParamServerResponseBuildingUpgrade.BoardExpansionState != null ?
                    BoardExpansionService.ExpandBoard(ParamServerResponseBuildingUpgrade.BoardExpansionState, ParamServerResponseBuildingUpgrade.NewPlayerTilePosition) :
                    Promise.Resolved();
        }

        /// <summary>
        /// The promise travels inside the presentation data, so the step waits until the theme
        /// selection handler resolves it. With no selection list it resolves at once.
        /// </summary>
        private IPromise SyncThemeSelectionCheck()
        {
            var promise = new Promise();

            if (ParamServerResponseBuildingUpgrade.ThemeSelectionList != null)
            {
                var presentDataClosePopup =
                    new PresentThemeSelectionData()
                    {
                        ThemeSelectionList = ParamServerResponseBuildingUpgrade.ThemeSelectionList,
                        CurrentSkinId = ParamServerResponseBuildingUpgrade.CurrentSkinId,
                        IsSelectionRefreshable = ParamServerResponseBuildingUpgrade.IsSelectionRefreshable,
                        RefreshPrice = ParamServerResponseBuildingUpgrade.RefreshPrice,
                        NextThemeUnlockScore = ParamServerResponseBuildingUpgrade.NextThemeUnlockScore,
                        CallbackPromise = promise
                    };

                PresentThemeSelectionSignal.Dispatch(presentDataClosePopup);
            }
            else
            {
                promise.Resolve();
            }

            return promise;
        }

        /// <summary>
        /// The rating popup gets the whole reply plus the promise, and the sequence continues only
        /// when the popup's handler resolves it.
        /// </summary>
        private IPromise SyncRateUsCheck()
        {
            var promise = new Promise();

            if (ParamServerResponseBuildingUpgrade.RateUsShowPopup)
            {
                var rateUsData = new RateUsData()
                {
                    ServerResponseBuildingUpgrade = ParamServerResponseBuildingUpgrade,
                    CallbackPromise = promise
                };

                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsStars, rateUsData, PopupPriorityType.Critical));
            }
            else
            {
                promise.Resolve();
            }

            return promise;
        }

        /// <summary>
        /// Shows the coming-soon popup only on the upgrade that crossed the unlock score, and waits
        /// for it to close.
        /// </summary>
        private IPromise SyncGatchaComingCheck()
        {
            if (IsGatchaCommingSoon)
            {
                var closePopup = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.GatchaComingSoon, closePopup, PopupPriorityType.Critical));

                return closePopup.ClosedPromise;
            }

            return Promise.Resolved();
        }
        
        /// <summary>
        /// Runs as the last step, after every popup has been handled.
        /// </summary>
        private IPromise SyncReopenQuestPanel()
        {
            if (ShouldReopenQuestPanel())
            {
                ReopenQuestPanel();
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Attached with Finally, so it runs after both a completed and a failed sequence, and
        /// PlayerEngagementService.IsProcessingQuest is cleared in either case.
        /// </summary>
        private void SyncFinalAction()
        {
            CheckEnergyUpdate();
            CheckNewPlayerPosition();

            PlayerEngagementService.IsProcessingQuest = false;
        }

        /// <summary>
        /// The panel is reopened only if this command closed it. It stays closed when the landmark
        /// button was unlocked, for CityUpgrade quests, and when a theme selection was offered.
        /// </summary>
        private bool ShouldReopenQuestPanel()
        {
            return ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu
                && _causedQuestPanelToClose
                && !_isLandmarkButtonUnlocked
                && ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType != QuestType.CityUpgrade
                && ParamServerResponseBuildingUpgrade.ThemeSelectionList == null;
        }

        /// <summary>
        /// Clearing the flag means a repeated call will not open the panel twice.
        /// </summary>
        private void ReopenQuestPanel()
        {
            OpenMissionPanelSignal.Dispatch();
            _causedQuestPanelToClose = false;
        }

        /// <summary>
        /// Changes max energy only for airport upgrades outside the tutorial, and only when the
        /// server value differs from the current base. Example: base 50 and server 60 updates the
        /// base to 60, while a server value of 50 leaves it as is.
        /// </summary>
        private void CheckEnergyUpdate()
        {
            if (ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.Airport
                && !PlayerModel.IsOnTutorial)
            {
                if (ParamServerResponseBuildingUpgrade.MaxEnergy.HasValue)
                {
                    int? maxEnergyOfServerResponse = ParamServerResponseBuildingUpgrade.MaxEnergy;
                    if (maxEnergyOfServerResponse != PlayerModel.BaseMaxEnergy || maxEnergyOfServerResponse.HasValue == false)
                    {
                        UpdatePlayerModelMaxEnergy(ParamServerResponseBuildingUpgrade.MaxEnergy);
                    }
                }
            }
        }

        /// <summary>
        /// The player is moved to the server's tile only when not already moving and not engaged;
        /// otherwise the current board index is kept. PlayerHardMovedSignal tells listeners the
        /// move was a direct jump.
        /// </summary>
        private void CheckNewPlayerPosition()
        {
            if (ParamServerResponseBuildingUpgrade.NewPlayerTilePosition.HasValue
                && !PlayerModel.IsInTransition
                && !PlayerEngagementService.IsPlayerEngaged)
            {
                PlayerModel.CurrentOnBoardIndex = ParamServerResponseBuildingUpgrade.NewPlayerTilePosition.Value;
                PlayerHardMovedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Copies only Level, LogicalLevel and IsDamaged onto the stored building; its type and
        /// other fields are left as they were.
        /// </summary>
        private void UpdateUpgradedBuilding(byte buildingIndex)
        {
            BuildingData buildingData = BoardModel.GetBuildingById(buildingIndex);
            buildingData.Level = ParamServerResponseBuildingUpgrade.NewBuildingData.Level;
            buildingData.LogicalLevel = ParamServerResponseBuildingUpgrade.NewBuildingData.LogicalLevel;
            buildingData.IsDamaged = ParamServerResponseBuildingUpgrade.NewBuildingData.IsDamaged;
        }

        /// <summary>
        /// Replaces the per-round income and its maximum with the server's values.
        /// </summary>
        private void UpdateBoardIncome()
        {
            ResourcesModel.UpdateIncome(ParamServerResponseBuildingUpgrade.RoundIncome, ParamServerResponseBuildingUpgrade.MaxRoundIncome);
        }

        /// <summary>
        /// NumberOfNewBunnies is added to the current count, while NextBunnyScore replaces the old
        /// threshold. Example: 10 bunnies plus 3 new gives 13; an absent value leaves the field
        /// unchanged.
        /// </summary>
        private void UpdatePopulationService()
        {
            if (ParamServerResponseBuildingUpgrade.NumberOfNewBunnies.HasValue)
            {
                PopulationService.NumberOfBunnies += ParamServerResponseBuildingUpgrade.NumberOfNewBunnies.Value;
            }

            if (ParamServerResponseBuildingUpgrade.NextBunnyScore.HasValue)
            {
                PopulationService.NextBunnyScore = ParamServerResponseBuildingUpgrade.NextBunnyScore.Value;
            }
        }

        /// <summary>
        /// Acts only when the upgraded building carries a landmark id and the reply has a next
        /// collection time, and the landmark must be known to the service. The interval is copied
        /// together with the timestamp.
        /// </summary>
        private void UpdateLandmarkRewardTimer()
        {
            int? landmarkId = ParamServerResponseBuildingUpgrade.NewBuildingData.LandmarkId;
            long? newTimeStamp = ParamServerResponseBuildingUpgrade.NextCollectionUnixTimestamp;
            int newInterval = ParamServerResponseBuildingUpgrade.CollectionIntervalInSeconds;
            if (!landmarkId.HasValue || !newTimeStamp.HasValue)
            {
                return;
            }

            Landmark landmark = LandmarkService.GetLandmarkData(landmarkId.Value);
            if (landmark == null)
            {
                return;
            }

            landmark.Data.NextCollectionUnixTimestamp = newTimeStamp;
            landmark.Data.CollectionIntervalInSeconds = newInterval;
        }

        /// <summary>
        /// Dispatches the cap data whenever either value is present, but reports a change only when
        /// a cap was sent, the feature cap was already reached, and the new cap differs. Example:
        /// reached with a cap of 2 and a server cap of 3 gives true. IsLandmarkFeatureUnlocked
        /// requires the cap not to be reached, so with an unchanged service value the two landmark
        /// popups don't both appear.
        /// </summary>
        private bool UpdateLandmarksCap()
        {
            byte? landmarksCap = ParamServerResponseBuildingUpgrade.LandmarksCap;
            int? nextLandmarksCapScore = ParamServerResponseBuildingUpgrade.NextLandmarksCapScore;

            if (!landmarksCap.HasValue && !nextLandmarksCapScore .HasValue)
            {
                return false;
            }

            bool isLandmarkCapUpdated = landmarksCap.HasValue
                && LandmarkService.IsLandmarksFeatureCapReached
                && LandmarkService.LandmarksCap != landmarksCap.Value;

            var landmarksCapUpdateData = new LandmarksCapUpdateData
            {
                LandmarksCap = landmarksCap,
                NextLandmarksCapScore = nextLandmarksCapScore
            };

            LandmarksCapUpdatedSignal.Dispatch(landmarksCapUpdateData);

            return isLandmarkCapUpdated;
        }

        /// <summary>
        /// Builds the floating indicators over the upgraded building. Example: model keys 2 and
        /// reply keys 5 give a key indicator of 3, then a population indicator delayed by
        /// RECOVERY_POPULATION_INDICATOR_DELAY. With no key gain only the population indicator is
        /// shown, with no delay.
        /// </summary>
        private void ShowPopulationBuble(int buildingIndex)
        {
            if (ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta <= 0)
            {
                return;
            }

            // The delta is taken against a clone of the model's resources, before
            // SetPlayerResources below overwrites them.
            BKResource resourcesDelta = ParamServerResponseBuildingUpgrade.CurrentResources - ResourcesModel.GetPlayerResourcesClone();
            bool isKeyReward = resourcesDelta.Keys > 0;

            BuildingTileData buildingTileData = BoardModel.BuildingTiles[buildingIndex];
            Vector3 worldPosition = buildingTileData.Position;

            var indicationContexts = new List<ResourceIndicationContext>();
            if (isKeyReward)
            {
                indicationContexts.Add(new ResourceIndicationContext
                {
                    ResourceType = ResourceType.Keys,
                    ResourceAmount = resourcesDelta.Keys,
                    WorldPosition = worldPosition,
                    AnimateToUI = false,
                    Scale = UPGRADE_BONUS_SCALE
                });
            }


            ResourcesModel.SetPlayerResources(ParamServerResponseBuildingUpgrade.CurrentResources);
            PlayerModel.Score = ParamServerResponseBuildingUpgrade.Score;
            indicationContexts.Add(new ResourceIndicationContext
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta,
                WorldPosition = worldPosition,
                Delay = isKeyReward ? RECOVERY_POPULATION_INDICATOR_DELAY : 0f
            });

            ResourcesIndicationService.IndicateResources(indicationContexts);
        }

        /// <summary>
        /// CityUpgrade quests skip every update here. Otherwise quest items are set, and when new
        /// quests arrive they replace the quest data. The first NewLayout quest among them, or null
        /// if there is none, goes to the layout updater.
        /// </summary>
        private void FinalizeUpgrade()
        {
            bool isOnCityRecoveryQuest = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isOnCityRecoveryQuest)
            {
                return;
            }

            LayoutQuestServiceUpdator.SetQuestItems(ParamServerResponseBuildingUpgrade.LocalQuestItemTiles, false);

            if (ParamServerResponseBuildingUpgrade.NewQuests != null)
            {
                QuestModel.SetBuildingUpgradeData(ParamServerResponseBuildingUpgrade.NewQuests.ToArray(), false);

                BuildingUpgradeData layoutQuestData = ParamServerResponseBuildingUpgrade.NewQuests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
                LayoutQuestServiceUpdator.SetLayoutQuest(layoutQuestData, false, true);
            }

            if (!ParamServerResponseBuildingUpgrade.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(ParamServerResponseBuildingUpgrade.News, false);
            }

            // Uses the building index from the request, not the reply, to tell listeners a repair
            // finished.
            if (ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.Repair)
            {
                BuildingFixedSignal.Dispatch(ParamBuildingUpgradeRequestData.BuildingUpgradeData.BuildingIndexToUpgrade);
            }
        }

        private string ChooseQuestSFX(QuestType questType)
        {
            switch (questType)
            {
                case QuestType.Repair:
                    // Range with int bounds 0 and 2 yields 0 or 1, so each of the two repair
                    // sounds is picked about half the time.
                    return UnityEngine.Random.Range(0, 2) == 1 ? "RepairBuilding1" : "RepairBuilding2";
                case QuestType.Regular:
                    return "RegularUpgrade";
                case QuestType.Dependency:
                case QuestType.CityUpgrade:
                    return "DependencyUpgrade";
                default:
                    BKLoggingService.Log("Could not find SFX for QuestType " + questType, LogLevelType.Warn);
                    return null;
            }
        }

        /// <summary>
        /// Chooses the upgrade category in priority order: a timed quick recovery, then any premium
        /// currency spent, then a quick expansion; otherwise the category stays null.
        /// </summary>
        private void ReportAnalyticsUpgradeBuilding(BuildingUpgradeData oldUpgradeData, int originalAffordableQuests)
        {
            BuildingData newBuildingData = ParamServerResponseBuildingUpgrade.NewBuildingData;
            byte buildingIndex = ParamServerResponseBuildingUpgrade.BuildingIndex;
            PathTileViewData pathTileData = BoardModel.GetPathTileByBuildingId(buildingIndex);
            var pathTile = (byte)pathTileData.PathTileIndex;
            // A quest menu trigger maps to enum value 0 and any other trigger to 1.
            var triggerType = (BKAnalyticsEventUpgradeBuilding.TriggerType)(ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu ? 0 : 1);
            UpgradeQuestType? upgradeQuestType = null;
            int? rebuildTimeLeft = null;
            int? rebuildTimePassed = null;

            if (oldUpgradeData.QuickRecoveryStartedTimeStamp.HasValue
                && oldUpgradeData.QuestType == QuestType.QuickRecovery)
            {
                upgradeQuestType = UpgradeQuestType.TimerRecovery;
                rebuildTimeLeft = GetRebuildTimeLeft(oldUpgradeData);
                rebuildTimePassed = GetRebuildTimePassed(oldUpgradeData);
            }
            else if (ParamBuildingUpgradeRequestData.VisualPrice.PremiumCurrency > 0)
            {
                int newTileProgressionLevel = newBuildingData.Level;
                // Compared with the progression level that Execute has already updated from the
                // reply.
                upgradeQuestType = newTileProgressionLevel >= BoardModel.ProgressionLevel
                    ? UpgradeQuestType.GemsFiller
                    : UpgradeQuestType.GemsFillerNewTile;
            }
            else if (oldUpgradeData.QuestType == QuestType.QuickExpansion)
            {
                upgradeQuestType = UpgradeQuestType.NewTile;
            }


            var analyticsEvent = new BKAnalyticsEventUpgradeBuilding(
                pathTile,
                buildingIndex,
                newBuildingData,
                ParamBuildingUpgradeRequestData,
                triggerType,
                originalAffordableQuests,
                upgradeQuestType,
                rebuildTimeLeft,
                rebuildTimePassed
            );

            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
            BKAnalyticsManager.SessionStatistics.AddUsedResources(ParamBuildingUpgradeRequestData.VisualPrice);
        }

        /// <summary>
        /// Target time = recovery start + target level × per-level ticks; the result is the seconds
        /// remaining, floored at 0. Example: 60 seconds per level and target level 3 make 180 s, so
        /// a recovery started 100 s ago returns 80.
        /// </summary>
        private int? GetRebuildTimeLeft(BuildingUpgradeData upgradeData)
        {
            if (!upgradeData.QuickRecoveryStartedTimeStamp.HasValue)
            {
                return null;
            }

            long targetTimeStamp = upgradeData.QuickRecoveryStartedTimeStamp.Value + GetFullTicksToRecover(upgradeData);
            DateTime utcNow = ServerTimeTranslator.CurrentUtcServerTime;
            long utcNowTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(utcNow);

            var secondsToFinish = TimestampUtil.GetSecondsFromTicks(targetTimeStamp - utcNowTicks);
            int recoveryTimeLeft = Convert.ToInt32(secondsToFinish);

            return recoveryTimeLeft > 0 ? recoveryTimeLeft : 0;
        }

        private int? GetRebuildTimePassed(BuildingUpgradeData upgradeData)
        {
            if (!upgradeData.QuickRecoveryStartedTimeStamp.HasValue)
            {
                return null;
            }

            DateTime utcNow = ServerTimeTranslator.CurrentUtcServerTime;
            long utcNowTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(utcNow);

            // Despite its name, this variable holds whole seconds elapsed since the recovery
            // started.
            int timePassedTicks = (int)TimestampUtil.GetSecondsFromTicks(utcNowTicks - upgradeData.QuickRecoveryStartedTimeStamp.Value);
            var seconds = TimestampUtil.GetSecondsFromTicks(GetFullTicksToRecover(upgradeData));

            // Don't group this min function with GetSecondsFromTicks conversion. This conversion might floor values.
            return Math.Min(timePassedTicks, (int)seconds);
        }

        /// <summary>
        /// Total recovery length in ticks is QuickRecoveryTargetLevel times the configured seconds
        /// per level, converted to ticks. The multiplication is done in long, so it does not wrap
        /// at int range.
        /// </summary>
        private long GetFullTicksToRecover(BuildingUpgradeData upgradeData)
        {
            int secondsPerLevel = LoginSettingsModel.LoginSettings.BuildingFormula.QuickRecoverySecondsPerLevel;
            long ticksPerLevel = TimestampUtil.GetTicksFromSeconds(secondsPerLevel);
            int quickRecoveryTargetLevel = upgradeData.QuickRecoveryTargetLevel;

            var ticksRequired = quickRecoveryTargetLevel * ticksPerLevel;
            return ticksRequired;
        }

        /// <summary>
        /// Sends the progression level as a person property, after Execute has set it from the
        /// reply.
        /// </summary>
        private void ReportAnalyticsPersonData()
        {
            var analyticsEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            analyticsEvent.RegisterPersonData(PersonProperty.PLevel, BoardModel.ProgressionLevel, MixPanelPeopleActionType.set);

            BKAnalyticsManager.SendPeopleUpdate(analyticsEvent);
        }

        /// <summary>
        /// A null server value leaves BaseMaxEnergy unchanged; either way the current base value is
        /// returned.
        /// </summary>
        private int UpdatePlayerModelMaxEnergy(int? serverMaxEnergy)
        {
            if (serverMaxEnergy.HasValue)
            {
                PlayerModel.BaseMaxEnergy = serverMaxEnergy.Value;
            }
            return PlayerModel.BaseMaxEnergy;
        }
    }
}
