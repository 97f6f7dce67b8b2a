/*
 * Keeps the quest overlay in step with the board, the player and the open UI panels, and rebuilds
 * quest views whenever one of these changes. Injected signals and model events feed into
 * SetLandmarkState, SyncQuestViews and OnBuildingTileBuildingOffsetChanged, which collect
 * BuildingQuestData and per-building offsets and pass them to QuestPanelView. The stored
 * _questPanelStateType decides whether a sync builds regular upgrade quests, landmark build or
 * revert quests, or nothing. A sync for regular quests made while the panel is hidden is skipped
 * and flagged in _pendingQuestRefresh. Whatever shows the panel again (Show, a panel closing, the
 * bottom UI or the gatcha hiding) runs the sync then.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.DependencyBunnies;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GameCamera;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Path.Data;
using BoardKings.Player.Signals;
using BoardKings.Utils.GUI;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Linq;
using BoardKings.Building.Signals;

namespace BoardKings.Quests
{
    public class QuestPanelMediator : Mediator, IDisplayer, IQuestPanelDisplayer
    {
        /// <summary>
        /// Step added to each landmark quest's open delay in ShowLandmarkQuests, so quests appear
        /// one after another: 0.1, 0.2, 0.3 seconds and so on.
        /// </summary>
        private const float LANDMARK_DELAY_BEFORE_OPEN = 0.1f;

        private bool _autoHoverQuests;
        private bool _bigQuests;
        /// <summary>
        /// Chooses what SyncQuestViews builds. Only SetLandmarkState assigns it, and
        /// ShowJailFinesIfNeeded shows fines only while it is ShowRegularQuests.
        /// </summary>
        private QuestPanelStateType _questPanelStateType;
        /// <summary>
        /// Filters for ShowLandmarkQuests, where null means no filter. SetLandmarkState overwrites
        /// both on every call that gets past its early return, so a new state never keeps an old
        /// filter.
        /// </summary>
        private byte? _landmarkBuildingIndex;
        private int? _landmarkNumberOfTiles;
        /// <summary>
        /// Set when landmark quests are entered from the landmarks bar, by selection or a revert
        /// request. While it is set, building clicks don't replace the state. It is cleared when
        /// SetLandmarkState switches to a non-landmark state.
        /// </summary>
        private bool _wasOpenedFromLandmarksBar;
        /// <summary>
        /// True from the gatcha enter animation until the gatcha is fully hidden. While it is set,
        /// closing the inventory does not bring the quests back.
        /// </summary>
        private bool _isInGatchaState;
        /// <summary>
        /// Last locations given for each mayor bunny. OnActiveProgressionQuestChanged reuses them
        /// when only the quest changed.
        /// </summary>
        private Transform _mayorQuestLocation;
        private Transform _newMayorQuestLocation;
        private Transform _policeRefreshQuestLocation;
        /// <summary>
        /// Placeholder police quests that SyncQuestViews makes up, keyed by building index. Each
        /// regular sync clears the dictionary and may refill it.
        /// OnBuildingTileBuildingOffsetChanged reads it so a placeholder can be moved like a real
        /// quest.
        /// </summary>
        private Dictionary<byte, BuildingUpgradeData> _fakeBuildingByIndex;
        /// <summary>
        /// Set when a regular sync was skipped because the quests were not visible; each path that
        /// shows the panel again runs the sync while it is set.
        /// </summary>
        private bool _pendingQuestRefresh;

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public CleanQuestsSignal CleanQuestsSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

        [Inject]
        public GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public LandmarkSelectedForUseSignal LandmarkSelectedForUseSignal { get; private set; }

        [Inject]
        public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

        [Inject]
        public BuildingClickedSignal BuildingClickedSignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public LandmarkRevertLocationRequestSignal LandmarkRevertLocationRequestSignal { get; private set; }

        [Inject]
        public LandmarkBarCancelClickedSignal LandmarkBarCancelClickedSignal { get; private set; }

        [Inject]
        public QuestPanelView MediatedQuestPanelView { get; set; }

        [Inject]
        public QuestViewOpenedSignal QuestViewOpenedSignal { get; set; }

        [Inject]
        public IBuildingTileBuildingOffsetDictionary BuildingTileBuildingOffsetDictionary { get; private set; }

        public bool AutoHoverQuests
        {
            get => _autoHoverQuests;
            // The setter pushes to the view only on a real change, so setting the same value again
            // does nothing.
            set
            {
                if (_autoHoverQuests == value) return;
                _autoHoverQuests = value;
                UpdateAutoHoverState();
            }
        }

        public bool BigQuests
        {
            get => _bigQuests;
            set
            {
                if (_bigQuests == value) return;
                _bigQuests = value;
                UpdateBigQuestState();
            }
        }

        /// <summary>
        /// Runs once injection is done. The fake-police dictionary must exist before SyncQuestViews
        /// or the offset handler runs, since both use it without a null check. The view gets the
        /// main camera transform here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IQuestPanelDisplayer>(this);
            UpdateAutoHoverState();
            _fakeBuildingByIndex = new Dictionary<byte, BuildingUpgradeData>();
            MediatedQuestPanelView.MainCameraTransform = RootCameraController.MainCamera.transform;
        }

        /// <summary>
        /// The pending refresh comes after the visibility change, so the sync's AreQuestsVisible
        /// check is made against the panel as it now stands.
        /// </summary>
        public void Show()
        {
            MediatedQuestPanelView.ChangeVisibility(true);
            if (_pendingQuestRefresh)
            {
                SyncQuestViews();
            }
        }

        public void Hide()
        {
            MediatedQuestPanelView.ChangeVisibility(false);
        }

        /// <summary>
        /// Public entry for bunny quests; the same path is taken when the active progression quest
        /// changes.
        /// </summary>
        public void ShowBunnyQuest(DependencyBunnyType bunnyType, Transform questLocation)
        {
            UpdateBunnyQuest(bunnyType, questLocation);
        }

        /// <summary>
        /// Mayor and NewMayor go through SetUpMayorQuest and stop when it has hidden the quest.
        /// PoliceChief only remembers its location. Every other type goes straight to generating a
        /// quest that follows the bunny. The active progression quest goes to the view unchanged,
        /// even for non-mayor types.
        /// </summary>
        private void UpdateBunnyQuest(DependencyBunnyType bunnyType, Transform questLocation)
        {
            var activeUpgradeQuest = QuestModel.ActiveProgressionQuest;
            switch (bunnyType)
            {
                case DependencyBunnyType.Mayor:
                case DependencyBunnyType.NewMayor:
                    if (SetUpMayorQuest(bunnyType, questLocation, activeUpgradeQuest))
                    {
                        return;
                    }
                    break;
                case DependencyBunnyType.PoliceChief:
                    _policeRefreshQuestLocation = questLocation;
                    break;
            }
            MediatedQuestPanelView.GenerateBunnyQuest(bunnyType, activeUpgradeQuest, questLocation, BoardModel.ProgressionLevel);
            MediatedQuestPanelView.SetQuestToFollowBunny(bunnyType);
        }

        /// <summary>
        /// Returns true when the quest for this bunny was hidden and nothing more should be done. A
        /// Mayor needs a CityUpgrade quest; a NewMayor needs a NewLayout quest that is Enabled. A
        /// valid quest also needs a non-null location. Whatever the outcome, the other mayor type
        /// is always hidden and this type's location is stored, even when it is null. Example:
        /// NewMayor with a NewLayout quest whose Enabled is false hides NewMayor and returns true,
        /// so nothing is generated.
        /// </summary>
        private bool SetUpMayorQuest(DependencyBunnyType bunnyType, Transform questLocation, BuildingUpgradeData activeUpgradeQuest)
        {
            var validActiveQuest = activeUpgradeQuest != null
                && (bunnyType == DependencyBunnyType.Mayor
                ? activeUpgradeQuest.QuestType == QuestType.CityUpgrade
                : activeUpgradeQuest.QuestType == QuestType.NewLayout && activeUpgradeQuest.Enabled);
            var hasBunny = validActiveQuest && questLocation != null;
            if (bunnyType == DependencyBunnyType.Mayor)
            {
                MediatedQuestPanelView.HideBunnyQuest(DependencyBunnyType.NewMayor);
                _mayorQuestLocation = questLocation;
            }
            else
            {
                MediatedQuestPanelView.HideBunnyQuest(DependencyBunnyType.Mayor);
                _newMayorQuestLocation = questLocation;
            }

            if (!hasBunny)
            {
                MediatedQuestPanelView.HideBunnyQuest(bunnyType);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only hides the view; the stored locations stay, so a later quest change can show the
        /// bunny again.
        /// </summary>
        public void HideBunnyQuest(DependencyBunnyType bunnyType)
        {
            MediatedQuestPanelView.HideBunnyQuest(bunnyType);
        }

        /// <summary>
        /// OnRemove removes each of these subscriptions. Keep the two lists matched, or a handler
        /// would go on firing on a mediator that has been removed.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            BoardCreationFinishedSignal.AddListener(OnBoardInitialized);
            CleanQuestsSignal.AddListener(CleanQuests);
            QuestDataChangedSignal.AddListener(SyncQuestViews);
            PlayerDataChangedSignal.AddListener(OnPlayerDataUpdated);
            GameCameraService.CameraPositionUpdated.AddListener(SyncQuestDepth);
            VendingMachineEnterAnimationStartedSignal.AddListener(OnGatchaEnterAnimationStarted);
            GatchaFullyHiddenSignal.AddListener(OnGatchaHidden);
            SetMainUIVisibilitySignal.AddListener(OnMainUIVisibilityChanged);
            BuildingTileBuildingOffsetDictionary.BuildingOffsetUpdated += OnBuildingTileBuildingOffsetChanged;
            BuildingClickedSignal.AddListener(OnBuildingClicked);
            UIPanelClosedSignal.AddListener(OnClosedPanel);
            LandmarkSelectedForUseSignal.AddListener(OnLandmarkSelectedForUse);
            UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
            LandmarkActionPerformedSignal.AddListener(OnPlaceLandmark);
            LandmarkRevertLocationRequestSignal.AddListener(OnLandmarkRevertLocationRequest);
            LandmarkBarCancelClickedSignal.AddListener(OnLandmarkRevertCancel);
            QuestModel.ActiveProgressionQuestChanged.AddListener(OnActiveProgressionQuestChanged);
            QuestViewOpenedSignal.AddListener(OnQuestViewOpened);
        }

        /// <summary>
        /// Unsubscribes before the base removal, in reverse of the order in OnRegister.
        /// </summary>
        public override void OnRemove()
        {
            BoardCreationFinishedSignal.RemoveListener(OnBoardInitialized);
            CleanQuestsSignal.RemoveListener(CleanQuests);
            QuestDataChangedSignal.RemoveListener(SyncQuestViews);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataUpdated);
            GameCameraService.CameraPositionUpdated.RemoveListener(SyncQuestDepth);
            VendingMachineEnterAnimationStartedSignal.RemoveListener(OnGatchaEnterAnimationStarted);
            GatchaFullyHiddenSignal.RemoveListener(OnGatchaHidden);
            SetMainUIVisibilitySignal.RemoveListener(OnMainUIVisibilityChanged);
            BuildingTileBuildingOffsetDictionary.BuildingOffsetUpdated -= OnBuildingTileBuildingOffsetChanged;
            BuildingClickedSignal.RemoveListener(OnBuildingClicked);
            UIPanelClosedSignal.RemoveListener(OnClosedPanel);
            LandmarkSelectedForUseSignal.RemoveListener(OnLandmarkSelectedForUse);
            UIPanelOpenedSignal.RemoveListener(OnUIPanelOpened);
            LandmarkActionPerformedSignal.RemoveListener(OnPlaceLandmark);
            LandmarkRevertLocationRequestSignal.RemoveListener(OnLandmarkRevertLocationRequest);
            LandmarkBarCancelClickedSignal.RemoveListener(OnLandmarkRevertCancel);
            QuestModel.ActiveProgressionQuestChanged.RemoveListener(OnActiveProgressionQuestChanged);
            QuestViewOpenedSignal.RemoveListener(OnQuestViewOpened);
            base.OnRemove();
        }

        /// <summary>
        /// A NewLayout quest selects NewMayor; anything else, including no active quest, selects
        /// Mayor. If that bunny's location was never set, it is null, and SetUpMayorQuest hides the
        /// quest.
        /// </summary>
        private void OnActiveProgressionQuestChanged()
        {
            var transform = _mayorQuestLocation;
            var bunnyType = DependencyBunnyType.Mayor;
            if (QuestModel.ActiveProgressionQuest != null && QuestModel.ActiveProgressionQuest.QuestType == QuestType.NewLayout)
            {
                bunnyType = DependencyBunnyType.NewMayor;
                transform = _newMayorQuestLocation;
            }

            UpdateBunnyQuest(bunnyType, transform);
        }

        /// <summary>
        /// Only reacts while the landmarks bar is open; outside the bar this cancel leaves the
        /// state alone.
        /// </summary>
        private void OnLandmarkRevertCancel()
        {
            if (!LandmarkService.IsLandmarksBarOpen) return;
            SetLandmarkState(QuestPanelStateType.DontShowAnyQuest);
        }

        /// <summary>
        /// Filters landmark quests by tile count. The building index filter is dropped, because
        /// SetLandmarkState resets it to null.
        /// </summary>
        private void OnLandmarkSelectedForUse(int numberOfTiles)
        {
            if (!LandmarkService.IsLandmarksBarOpen) return;
            _wasOpenedFromLandmarksBar = true;
            SetLandmarkState(QuestPanelStateType.ShowBuildLandmarkQuests, landmarkNumberOfTiles: numberOfTiles);
        }

        /// <summary>
        /// Closing the landmark bar goes back to regular quests. The inventory reopens the panel
        /// only outside the gatcha and outside DontShowAnyQuest. Coming-soon and mission panels
        /// honour only DontShowAnyQuest. For any panel type, a pending refresh runs afterwards.
        /// </summary>
        private void OnClosedPanel(UIPanelType panelType)
        {
            switch (panelType)
            {
                case UIPanelType.LandmarkBar:
                    SetLandmarkState(QuestPanelStateType.ShowRegularQuests);
                    break;
                case UIPanelType.Inventory:
                    var showQuests = !_isInGatchaState && _questPanelStateType != QuestPanelStateType.DontShowAnyQuest;
                    MediatedQuestPanelView.ChangeVisibility(showQuests);
                    break;
                case UIPanelType.ComingSoonBar:
                case UIPanelType.MissionPanel:
                    MediatedQuestPanelView.ChangeVisibility(_questPanelStateType != QuestPanelStateType.DontShowAnyQuest);
                    break;
            }

            if (_pendingQuestRefresh)
            {
                SyncQuestViews();
            }
        }

        /// <summary>
        /// With the feature flag on and no bar-driven flow active, a click shows landmark quests
        /// for just that building. The tile-count filter is set to null.
        /// </summary>
        private void OnBuildingClicked(BuildingTileData buildingTileData)
        {
            if (!FeatureFlagsModel.IsAbleToClickOnBuildingToShowLandmarks) return;
            if (!_wasOpenedFromLandmarksBar)
            {
                SetLandmarkState(QuestPanelStateType.ShowBuildLandmarkQuests, landmarkBuildingIndex: buildingTileData.BuildingIndex);
            }
        }

        /// <summary>
        /// The landmark bar changes the state, so its closing handler must rebuild it. The other
        /// panels only hide the view and leave the state untouched, so closing them can restore the
        /// same quests.
        /// </summary>
        private void OnUIPanelOpened(UIPanelType UIPanelType)
        {
            switch (UIPanelType)
            {
                case UIPanelType.LandmarkBar:
                    SetLandmarkState(QuestPanelStateType.DontShowAnyQuest);
                    break;
                case UIPanelType.Inventory:
                case UIPanelType.ComingSoonBar:
                case UIPanelType.MissionPanel:
                    MediatedQuestPanelView.ChangeVisibility(false);
                    break;
            }
        }

        private void OnPlaceLandmark(LandmarkActionPerformedSignalContext signalContext)
        {
            if (!LandmarkService.IsLandmarksBarOpen) return;
            SetLandmarkState(QuestPanelStateType.DontShowAnyQuest);
        }

        private void OnLandmarkRevertLocationRequest()
        {
            if (!LandmarkService.IsLandmarksBarOpen) return;
            _wasOpenedFromLandmarksBar = true;
            SetLandmarkState(QuestPanelStateType.ShowRevertLandmarkQuests);
        }

        /// <summary>
        /// The order of steps matters. For any state but DontShowAnyQuest, the panel is made
        /// visible first, which ensures a sync can build views. A landmark state goes on only if
        /// IsLandmarksFeatureCapReached is true and IsLandmarksFeatureLock is false; otherwise it
        /// returns with the visibility already changed and the old state kept. Then it clears the
        /// views and stores the state and filters. The sync returns at once for DontShowAnyQuest,
        /// so the panel is left empty. Jail fines are refreshed, and DontShowAnyQuest hides the
        /// panel last.
        /// </summary>
        private void SetLandmarkState(QuestPanelStateType questPanelStateType, byte? landmarkBuildingIndex = null, int? landmarkNumberOfTiles = null)
        {
            if (questPanelStateType != QuestPanelStateType.DontShowAnyQuest)
            {
                MediatedQuestPanelView.ChangeVisibility(true);
            }
            
            var shouldShowLandmarkQuest = questPanelStateType == QuestPanelStateType.ShowBuildLandmarkQuests ||
                                          questPanelStateType == QuestPanelStateType.ShowRevertLandmarkQuests;
            if (shouldShowLandmarkQuest)
            {
                if (!LandmarkService.IsLandmarksFeatureCapReached || LandmarkService.IsLandmarksFeatureLock) return;
            }

            ClearQuests();

            if (!shouldShowLandmarkQuest)  _wasOpenedFromLandmarksBar = false;

            _questPanelStateType = questPanelStateType;
            _landmarkBuildingIndex = landmarkBuildingIndex;
            _landmarkNumberOfTiles = landmarkNumberOfTiles;
            SyncQuestViews();
            ShowJailFinesIfNeeded();

            if (questPanelStateType == QuestPanelStateType.DontShowAnyQuest)
            {
                MediatedQuestPanelView.ChangeVisibility(false);
            }
        }

        /// <summary>
        /// A null ShowBottomUI means the signal does not concern the bottom UI, so neither
        /// visibility nor quests change.
        /// </summary>
        private void OnMainUIVisibilityChanged(SetMainUIVisibilitySignalContext signalContext)
        {
            if (!signalContext.ShowBottomUI.HasValue) return;
            MediatedQuestPanelView.ChangeVisibility(signalContext.ShowBottomUI.Value);
            if (signalContext.ShowBottomUI.Value && _pendingQuestRefresh)
            {
                SyncQuestViews();
            }
        }

        /// <summary>
        /// Makes the panel visible whatever _questPanelStateType is. The purchase flag is not used.
        /// </summary>
        private void OnGatchaHidden(bool wasPurchaseMade)
        {
            _isInGatchaState = false;
            MediatedQuestPanelView.ChangeVisibility(true);
            if (_pendingQuestRefresh)
            {
                SyncQuestViews();
            }
        }

        private void OnGatchaEnterAnimationStarted()
        {
            _isInGatchaState = true;
            MediatedQuestPanelView.ChangeVisibility(false);
        }

        /// <summary>
        /// Moves one building's quest after its offset changes. A real quest is looked up first and
        /// a fake police quest second, and only on the player's own board. On another board the
        /// short-circuit leaves questData null. Occupied buildings get nothing. Buildings without a
        /// quest may still get a landmark reward quest. Landmark data is attached only for an
        /// intact building whose landmark resolves.
        /// </summary>
        private void OnBuildingTileBuildingOffsetChanged(byte buildingTileIndex, BuildingOffsetData buildingOffset)
        {
            BuildingUpgradeData questData = null;
            var hasQuest = BoardModel.IsOwnBoard &&
                (QuestModel.TryGetBuildingUpgradeData(buildingTileIndex, out questData) ||
                 _fakeBuildingByIndex.TryGetValue(buildingTileIndex, out questData));
            // BuildingTiles is indexed here on any board, so the tile index must be within range
            // even when hasQuest is false.
            var buildingData = BoardModel.BuildingTiles[buildingTileIndex];
            if (ShouldHideQuestForBuildingData(buildingData.BuildingData))
            {
                return;
            }

            if (!hasQuest)
            {
                CheckIfLandmarkCollectRewardQuestNeeded(buildingTileIndex, buildingOffset, buildingData);
                return;
            }

            var buildingQuestData = new BuildingQuestData
            {
                BuildingTileData = buildingData,
                UpgradeData = questData
            };

            if (buildingData.BuildingData.LandmarkId != null && !buildingData.BuildingData.IsDamaged)
            {
                var landmarkId = buildingData.BuildingData.LandmarkId.Value;
                var landmark = LandmarkService.GetLandmarkData(landmarkId);
                if (landmark != null)
                {
                    buildingQuestData.LandmarkData = landmark.Data;
                }
            }

            MediatedQuestPanelView.RegenerateQuestOffset(buildingTileIndex, buildingQuestData, buildingOffset);
        }

        /// <summary>
        /// An occupied building shows no quest; both the full sync and the per-building offset path
        /// apply this rule.
        /// </summary>
        private bool ShouldHideQuestForBuildingData(BuildingData buildingData)
        {
            return buildingData.OccupiedBy != null;
        }

        /// <summary>
        /// Builds landmark quests for empty plots (BuildingType.None) within the index and
        /// tile-count filters. Plots whose path tile has a mini-game are skipped. A landmark id
        /// whose data resolves counts as edit and revert mode; one whose data does not resolve
        /// counts as add mode. The revert state keeps only revert-mode plots, and the build state
        /// drops add-mode plots. Quests are ordered by path tile index and opened with growing
        /// delays. Example: plots on path tiles 7, 2 and 4 become 2, 4, 7 with delays 0.1, 0.2,
        /// 0.3.
        /// </summary>
        private void ShowLandmarkQuests()
        {
            var buildingTileOffsets = new Dictionary<byte, BuildingOffsetData>();
            var buildingUpgradeQuestData = new List<BuildingQuestData>();

            foreach (var buildingTileData in BoardModel.BuildingTiles)
            {
                if (_landmarkBuildingIndex != null && _landmarkBuildingIndex != buildingTileData.BuildingIndex) continue;
                if (_landmarkNumberOfTiles != null && _landmarkNumberOfTiles != buildingTileData.BuildingData.NumberOfTiles) continue;

                var pathTile = BoardModel.GetPathTileByBuildingId(buildingTileData.BuildingIndex);
                if (pathTile != null && pathTile.PathTile != null && pathTile.PathTile.HasMiniGame) continue;
                var hasLandmark = buildingTileData.BuildingData.LandmarkId != null;
            
                var isEditMode = hasLandmark && LandmarkService.GetLandmarkData(buildingTileData.BuildingData.LandmarkId.Value) != null;
                var isAddMode = hasLandmark && !isEditMode;
                var isRevertMode = hasLandmark && !isAddMode;
            
                if (_questPanelStateType == QuestPanelStateType.ShowRevertLandmarkQuests && !isRevertMode) continue;
                if (_questPanelStateType == QuestPanelStateType.ShowBuildLandmarkQuests && isAddMode) continue;
            
                if (buildingTileData.BuildingData.Type == BuildingType.None)
                {
                    buildingUpgradeQuestData.Add(new BuildingQuestData()
                    {
                        BuildingTileData = buildingTileData,
                        LandmarkActionType = _questPanelStateType == QuestPanelStateType.ShowBuildLandmarkQuests ? LandmarkActionType.Build : LandmarkActionType.Revert,
                        UpgradeData = new BuildingUpgradeData
                        {
                            BuildingIndexToUpgrade = buildingTileData.BuildingIndex
                        }
                    });
                    AddOffsetToList(buildingTileOffsets, buildingTileData.BuildingIndex);
                }
            }

            // The comparer subtracts path tile indexes, giving ascending path order. Every
            // collected building must have a path tile here, because the result is used without a
            // null check.
            buildingUpgradeQuestData.Sort((x, y) => BoardModel.GetPathTileByBuildingId(x.BuildingTileData.BuildingIndex).PathTileIndex -
                                                    BoardModel.GetPathTileByBuildingId(y.BuildingTileData.BuildingIndex).PathTileIndex);
            
            var delayTime = 0f;
            foreach (var upgradeQuest in buildingUpgradeQuestData)
            {
                delayTime += LANDMARK_DELAY_BEFORE_OPEN;
                upgradeQuest.LandmarkDelayBeforeOpen = delayTime;
            }
            
            MediatedQuestPanelView.GenerateNewQuestViews(buildingUpgradeQuestData, buildingTileOffsets);
        }

        /// <summary>
        /// Hands the view null lists in place of quest data. SetLandmarkState calls it before
        /// switching state. Unlike CleanQuests, it leaves the jail fine view as it is.
        /// </summary>
        private void ClearQuests()
        {
            MediatedQuestPanelView.GenerateNewQuestViews(null, null);
        }

        /// <summary>
        /// Used for the clean signal and for boards that are not the player's own or are in
        /// transition; the jail fine view is hidden too.
        /// </summary>
        private void CleanQuests()
        {
            MediatedQuestPanelView.CleanQuests();
            MediatedQuestPanelView.HideJailFinePaybackView();
        }

        /// <summary>
        /// Landmark states rebuild at once, without the visibility check. Regular quests are built
        /// only while the view shows them; otherwise the refresh is deferred. A quest is skipped if
        /// its index is past the last tile (index 5 with 5 tiles), if it is not Available, if its
        /// building is occupied, or if it is a CityUpgrade, which the mayor bunny shows instead.
        /// </summary>
        private void SyncQuestViews()
        {
            if (!BoardModel.IsOwnBoard || _questPanelStateType == QuestPanelStateType.DontShowAnyQuest)
            {
                return;
            }

            if (_questPanelStateType == QuestPanelStateType.ShowBuildLandmarkQuests ||
                _questPanelStateType == QuestPanelStateType.ShowRevertLandmarkQuests)
            {
                ShowLandmarkQuests();
                return;
            }

            if (!MediatedQuestPanelView.AreQuestsVisible)
            {
                _pendingQuestRefresh = true;
                return;
            }

            _pendingQuestRefresh = false;

            var buildingTileOffsets = new Dictionary<byte, BuildingOffsetData>();
            var buildingUpgradeQuestData = new List<BuildingQuestData>();
            // During the tutorial this stays 0 and a quest on tile 0 sets policeTileHasQuest. That
            // flag matters only outside the tutorial, where this is the first police building.
            byte firstPoliceTileIndex = 0;
            if (!PlayerModel.IsOnTutorial)
            {
                firstPoliceTileIndex = BoardModel.GetFirstBuildingByType(BuildingType.Police).BuildingIndex;
            }

            var policeTileHasQuest = false;

            foreach (var upgradeData in QuestModel.BuildingUpgradesData)
            {
                if (upgradeData.BuildingIndexToUpgrade >= BoardModel.BuildingTiles.Count) continue;
                
                if (upgradeData.State != QuestState.Available) continue;

                var buildingData = BoardModel.BuildingTiles[upgradeData.BuildingIndexToUpgrade];
                if (ShouldHideQuestForBuildingData(buildingData.BuildingData) || upgradeData.QuestType == QuestType.CityUpgrade)
                {
                    continue;
                }

                AddOffsetToList(buildingTileOffsets, upgradeData.BuildingIndexToUpgrade);

                if (upgradeData.BuildingIndexToUpgrade == firstPoliceTileIndex)
                {
                    policeTileHasQuest = true;
                }

                buildingUpgradeQuestData.Add(new BuildingQuestData
                {
                    BuildingTileData = buildingData, UpgradeData = upgradeData
                });
            }

            // Fakes from an earlier sync are dropped before the decision below, so at most one
            // placeholder exists at a time.
            _fakeBuildingByIndex.Clear();

            // Outside the tutorial, the first police building always gets a quest view: when no
            // real quest targets it, a Dependency placeholder with an empty price is added. It is
            // remembered so offset updates can find it.
            if (!policeTileHasQuest && !PlayerModel.IsOnTutorial)
            {
                BuildingUpgradeData fakeBuildingUpgrade = new BuildingUpgradeData();
                fakeBuildingUpgrade.Price = new BKResource();
                fakeBuildingUpgrade.FakePoliceBuilding = true;
                fakeBuildingUpgrade.QuestType = QuestType.Dependency;
                var policeBuilding = BoardModel.GetFirstBuildingByType(BuildingType.Police);
                fakeBuildingUpgrade.BuildingIndexToUpgrade = policeBuilding.BuildingIndex;
                AddOffsetToList(buildingTileOffsets, policeBuilding.BuildingIndex);
                buildingUpgradeQuestData.Add(new BuildingQuestData { UpgradeData = fakeBuildingUpgrade, BuildingTileData = policeBuilding});
                _fakeBuildingByIndex.Add(policeBuilding.BuildingIndex, fakeBuildingUpgrade);
            }

            AddLandmarksConsumeRewardQuests(buildingUpgradeQuestData, buildingTileOffsets);

            MediatedQuestPanelView.GenerateNewQuestViews(buildingUpgradeQuestData, buildingTileOffsets);
        }

        /// <summary>
        /// Gives a quest-less building a reward quest only when it carries an intact landmark whose
        /// data resolves and is time dependent.
        /// </summary>
        private void CheckIfLandmarkCollectRewardQuestNeeded(byte buildingTileIndex, BuildingOffsetData buildingOffset, BuildingTileData buildingTileData)
        {
            if (buildingTileData.BuildingData.LandmarkId == null || buildingTileData.BuildingData.IsDamaged) return;
            var landmarkId = buildingTileData.BuildingData.LandmarkId.Value;
            var landmark = LandmarkService.GetLandmarkData(landmarkId);
            if (landmark == null) return;

            var landmarkData = landmark.Data;
            if (!landmarkData.IsTimeDependent) return;
            var landmarkBuildingQuestData = new BuildingQuestData
            {
                BuildingTileData = buildingTileData,
                LandmarkData = landmarkData
            };
            MediatedQuestPanelView.RegenerateQuestOffset(buildingTileIndex, landmarkBuildingQuestData, buildingOffset);
        }

        /// <summary>
        /// Attaches or adds reward quests for time-dependent CopGeneration landmarks on intact
        /// buildings. Each landmark id may be on at most one building tile, since SingleOrDefault
        /// and Single throw on more than one match. If that building already has a quest, the
        /// landmark data is attached to it instead of adding a second quest.
        /// </summary>
        private void AddLandmarksConsumeRewardQuests(List<BuildingQuestData> buildingQuests, Dictionary<byte, BuildingOffsetData> buildingOffsets)
        {
            var allLandmarks = LandmarkService.Landmarks;
            // Snapshot of quests on buildings carrying any landmark id, taken before the loop adds
            // to the list. Quests added by the loop are never matched again.
            var existingCopBuildingQuests = buildingQuests.Where(quest => quest.BuildingTileData.BuildingData.LandmarkId != null).ToList();
            foreach (var landmark in allLandmarks)
            {
                var building = BoardModel.BuildingTiles.SingleOrDefault(tileData => tileData.BuildingData.LandmarkId == landmark.Data.Id);
                var landmarkNeedsToShowConsumeReward = building != null && !building.BuildingData.IsDamaged && landmark.Data.BonusType == LandmarkBonusType.CopGeneration
                                                       && landmark.Data.IsTimeDependent;
                if (!landmarkNeedsToShowConsumeReward) continue;

                var existingCopBuilding = existingCopBuildingQuests.SingleOrDefault(data => data.BuildingTileData.BuildingData.LandmarkId.Value == landmark.Data.Id);
                if (existingCopBuilding != null)
                {
                    existingCopBuilding.LandmarkData = landmark.Data;
                    continue;
                }

                // Finds the same building as the SingleOrDefault above, which is known to be
                // non-null at this point.
                var buildingTileData = BoardModel.BuildingTiles.Single(bTileData => bTileData.BuildingData.LandmarkId == landmark.Data.Id);
                var buildingLandmarkQuest = new BuildingQuestData()
                {
                    BuildingTileData = buildingTileData,
                    LandmarkData = landmark.Data,
                };

                buildingQuests.Add(buildingLandmarkQuest);
                AddOffsetToList(buildingOffsets, buildingTileData.BuildingIndex);
            }
        }

        /// <summary>
        /// Skips buildings with no current offset and keeps the first entry for a repeated index.
        /// Example: a landmark quest on a building that already has an upgrade quest adds no second
        /// offset, and Dictionary.Add would throw on that duplicate key.
        /// </summary>
        private void AddOffsetToList(Dictionary<byte, BuildingOffsetData> buildingOffsets, byte buildingIndex)
        {
            var buildingOffset = BuildingTileBuildingOffsetDictionary.GetCurrentBuildingTileBuildingOffsetData(buildingIndex);
            if (buildingOffset != null && !buildingOffsets.ContainsKey(buildingIndex))
            {
                buildingOffsets.Add(buildingIndex, buildingOffset);
            }
        }

        /// <summary>
        /// On other boards jail fines are left as they are; OnBoardInitialized cleans them there.
        /// </summary>
        private void OnPlayerDataUpdated()
        {
            if (!BoardModel.IsOwnBoard) return;
            ShowJailFinesIfNeeded();
        }

        /// <summary>
        /// Fines show at the first police building only outside a transition, with a non-zero fines
        /// total, and in the regular state. In every other case the payback view is hidden, so a
        /// state change also removes stale fines.
        /// </summary>
        private void ShowJailFinesIfNeeded()
        {
            if (!PlayerModel.IsInTransition && !PlayerModel.JailFinesReceived.IsZero && _questPanelStateType == QuestPanelStateType.ShowRegularQuests)
            {
                var policeBuilding = BoardModel.GetFirstBuildingByType(BuildingType.Police);
                MediatedQuestPanelView.GenerateJailFinePaybackView(PlayerModel.JailFinesReceived.Keys, policeBuilding);
            }
            else
            {
                MediatedQuestPanelView.HideJailFinePaybackView();
            }
        }

        private void UpdateAutoHoverState()
        {
            MediatedQuestPanelView.AutoHoverUpdated(AutoHoverQuests);
        }

        private void UpdateBigQuestState()
        {
            MediatedQuestPanelView.BigQuestUpdated(BigQuests);
        }

        /// <summary>
        /// Runs on every camera position update; it only asks the view to reorder depth and
        /// rebuilds no quests.
        /// </summary>
        private void SyncQuestDepth()
        {
            MediatedQuestPanelView.RecalculateQuestDepth();
        }

        /// <summary>
        /// A foreign board or a transition clears all quests and fines. The own board only
        /// re-checks jail fines here; quest views are left to the quest data signal.
        /// </summary>
        private void OnBoardInitialized()
        {
            if (!BoardModel.IsOwnBoard || PlayerModel.IsInTransition)
            {
                CleanQuests();
            }
            else
            {
                OnPlayerDataUpdated();
            }
        }

        /// <summary>
        /// Brings the opened quest view in front of the other quests.
        /// </summary>
        private void OnQuestViewOpened(BaseQuestView questView)
        {
            MediatedQuestPanelView.BringQuestViewToFront(questView);
        }
    }
}
