/*
 * Keeps the registered board path tiles in step with board, building, king steal, gatcha, police,
 * quest and theme state by reacting to the injected signals that PostConstruct subscribes. Tiles
 * arrive through RegisterTile, keyed by their Id. They are set up when the board creation finished
 * signal fires, through SetupTile followed by building-type specific setup. For a dice throw, the
 * tiles the player will cross are counted into _litPathTiles and lit in a staggered wave, either
 * at once or once the dice animation passes a progress threshold. Each PlayerSteppedSignal then
 * unlights the tile stepped on. Coroutines started on a shared helper game object stagger tile
 * reveals and resolve promises when they finish.
 */
namespace BoardKings.Board
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using MideRel.Extensions;
    using Path.Data;
    using Building;
    using Landmarks.Data;
    using Utils.GUI;
    using Player.Signals;
    using System;
    using System.Linq;
    using MideRel.Utils;
    using Building.Signals;
    using Themes.Data;
    using Game.DisplayManager;
    using BoardKings.Board.Signals;
    using BoardKings.Dice.Signals;
    using BoardKings.Landmarks.Signals;
    using BoardKings.Player;
    using BoardKings.Mingleboard.Data;
    using BoardKings.Quests.Signals;
    using RSG;
    using BoardKings.Layouts;
    using BoardKings.Layouts.Definitions;
    using BoardKings.Themes.Signals;
    using BoardKings.Layouts.InGame;
    using BoardKings.Layouts.Tool;

    public class PathTileController : ITilesDisplayer, IPathTileController, IDisplayer
    {
        /// <summary>
        /// Dice animation progress (0 to 1) that must be exceeded before a postponed path light-up
        /// runs; see PostponeAfterDiceAnimation.
        /// </summary>
        private const float DICE_ANIMATION_PROGRESS_THRESHOLD = 0.7f;
        private const string LOGGER_PREFIX = "PathTileController";
        /// <summary>
        /// Highlight level used for tiles on the upcoming path and for the reveal sweep;
        /// UNLIT_TILE_VALUE (0) clears it.
        /// </summary>
        private const float LIT_TILE_VALUE = 0.7f;
        private const float UNLIT_TILE_VALUE = 0;
        private const float LIT_TILE_TWEEN_DURATION = 0.2f;
        private const float UNLIT_TILE_TWEEN_DURATION = 0.2f;
        /// <summary>
        /// Multiplied by a tile's position in _litPathTiles so the path lights as a wave: the fifth
        /// entry (i = 4) starts after 4 × 0.028 = 0.112 s.
        /// </summary>
        private const float LIT_TILE_INTER_DELAY = 0.028f;

        private MideRel.Logs.IJellyLogger _logger;
        private IPromise<IBoardSkinData> _currentThemePromise;
        private InGameTilesController _visualTilesController;
        private List<Color> _partyColors;

        /// <summary>
        /// Keyed by IPathTile.Id, which this class also uses as the index into
        /// BoardModel.PathTiles, into tile resource lists and as the walking order of the reveal
        /// sweep.
        /// </summary>
        private readonly Dictionary<int, IPathTile> _tileDictionary = new Dictionary<int, IPathTile>();
        /// <summary>
        /// Kept so that tiles registered after a visibility change still get the current setting in
        /// RegisterTile.
        /// </summary>
        private bool _visualVisibility = true;
        private bool _indicatorVisibility = true;
        /// <summary>
        /// Serves both as the highlight tween duration and as the wait between consecutive tiles in
        /// the reveal sweep.
        /// </summary>
        private float _onBoardVisualsRevealTime = 0.003f;
        private float _onBoardVisualsFadeoutDelay = 1.0f;
        private const float TILE_SHOW_INTERVAL = 0.03f;


        /// <summary>
        /// Tile indices that currently show a layout quest item, as of the last HandleLayoutQuest
        /// call; used to work out which items to show or hide next.
        /// </summary>
        private List<int> _layoutQuestTiles = new List<int>();
        /// <summary>
        /// Tiles on the current dice path, each with the number of times the path still crosses it;
        /// a tile reached twice on one path stays lit after the first step onto it.
        /// </summary>
        private readonly Dictionary<IPathTile, PlayerPathTile> _litPathTiles = new Dictionary<IPathTile, PlayerPathTile>();

        [Inject]
        public BoardKings.Logs.IBKLoggingService LoggingService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BoardKings.Player.IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public BoardKings.Steal.IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public BoardKings.Layouts.ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public BoardKings.Gatcha.IVendingMachineModel VendingMachineModel { get; private set; }

        #region Signals

        #region Board
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }
        #endregion

        #region Building
        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

        [Inject]
        public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

        [Inject]
        public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public BuildingFixedSignal BuildingFixedSignal { get; private set; }
        #endregion

        #region Police
        [Inject]
        public BoardKings.Police.Signals.PoliceArrivedToTileSignal PoliceArrivedToTileSignal { get; private set; }

        [Inject]
        public BoardKings.Police.Signals.RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }
        #endregion

        [Inject]
        public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }

        [Inject]
        public PlayerSteppedSignal PlayerSteppedSignal { get; private set; }

        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        [Inject]
        public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

        [Inject]
        public UIPanelClosedSignal UiPanelClosedSignal { get; private set; }

        [Inject]
        public BoardKings.Gatcha.Signals.GatchaFullyShownSignal GatchaFullyShownSignal { get; private set; }

        [Inject]
        public BoardKings.Player.Signals.PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        #endregion

        /// <summary>
        /// Runs once after injection. It subscribes every handler and registers this object as the
        /// ITilesDisplayer; the shown code never removes these listeners.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            this._logger = LoggingService.GetLogger(LOGGER_PREFIX);

            this.BoardCreationFinishedSignal.AddListener(InitializeTiles);
            this.BuildingDataChangedSignal.AddListener(OnTileDataChanged);
            this.BuildingTakenOverDuringAttackSignal.AddListener(OnTileTakenOver);
            this.BuildingTakenBackSignal.AddListener(OnTileTakenBack);
            this.BuildingFixedSignal.AddListener(OnTileDataChanged);

            this.PoliceArrivedToTileSignal.AddListener(OnPoliceArrivedToTile);
            this.RefreshPoliceCarsSignal.AddListener(() => OnRefreshPolice());

            this.LandmarkLandedSignal.AddListener(OnTileDataChanged);
            this.LandmarkActionPerformedSignal.AddListener(OnLandmarkActionPerformed);
            this.LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlight);

            this.QuestDataChangedSignal.AddListener(OnQuestDataChanged);
            this.ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
            this.StartDiceFlowSignal.AddListener(OnStartDiceFlowSignal);
            this.StartAttackDiceFlowSignal.AddListener(OnStartAttackDiceFlowSignal);

            // Every step the player takes unlights, or only decrements the count of, the tile it
            // lands on.
            this.PlayerSteppedSignal.AddListener(UnlightTile);

            this.KingStealModel.RollsToUnlockUpdated.AddListener(OnKingStealRollsUpdated);
            this.KingStealModel.KingUpdated.AddListener(OnKingUpdated);

            this.LayoutQuestService.LayoutQuestStartedSignal.AddListener(HandleLayoutQuest);
            this.LayoutQuestService.LayoutQuestItemsShuffleSignal.AddListener(HandleLayoutQuest);
            this.UiPanelClosedSignal.AddListener(OnUiPanelClosed);
            this.GatchaFullyShownSignal.AddListener(OnGatchaShown);
            this.PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);

            DisplayManager.RegisterDisplayer<ITilesDisplayer>(this);
        }

        /// <summary>
        /// Stores the visual controller and pushes any party colors already set. With
        /// SetPartyColors doing the same when the controller exists, the colors get applied
        /// whichever of the two calls comes first.
        /// </summary>
        public void Initialize(BoardKings.Layouts.InGame.InGameTilesController visualTilesController)
        {
            _visualTilesController = visualTilesController;

            if (_partyColors.IsNullOrEmpty())
            {
                return;
            }

            _visualTilesController.InitPartyColors(_partyColors);
        }

        /// <summary>
        /// A duplicate Id logs an error and keeps the tile registered first.
        /// </summary>
        public void RegisterTile(IPathTile tile)
        {
            if (_tileDictionary.ContainsKey(tile.Id))
            {
                this._logger.Log($"Tile Id {tile.Id} is already registered in the BoardService", MideRel.Logs.LogLevelType.Error);
                return;
            }

            _tileDictionary.Add(tile.Id, tile);
            // Only tiles registered after a theme change get ApplyTheme here, either at once or
            // when that skin promise resolves; before any theme change there is nothing to apply.
            if (_currentThemePromise != null)
                _currentThemePromise.Then(tile.ApplyTheme);

            // Applies the last requested visibility so late tiles match the ones already on the
            // board.
            tile.ChangeOnTopVisualsVisibility(_visualVisibility);
            tile.ChangeUpgradeIndicatorsVisibility(_indicatorVisibility);
        }

        /// <summary>
        /// Disposes every tile and forgets which tiles showed quest items, so a new board can
        /// register tiles with the same Ids.
        /// </summary>
        public void Reset()
        {
            foreach (var pathTile in _tileDictionary.Values)
            {
                pathTile.Dispose();
            }

            _tileDictionary.Clear();
            _layoutQuestTiles.Clear();
        }
 

        public void HideAllTiles()
        {
            foreach (var pathTile in _tileDictionary.Values)
            {
                pathTile.SetVisibility(false);
            }
        }

        /// <summary>
        /// The returned promise resolves only after the coroutine has shown every tile, roughly
        /// tile count × TILE_SHOW_INTERVAL later (20 tiles take about 0.6 s).
        /// </summary>
        public IPromise ShowAllTiles()
        {
            var showPromise = new Promise();
            JellyMonoHelper.HelperGameObject.StartCoroutine(ShowAllTilesRoutine(showPromise));

            return showPromise;
        }

        /// <summary>
        /// Colors are stored even when they cannot be pushed yet, so Initialize can apply them
        /// later; a null or empty list is stored but never pushed.
        /// </summary>
        public void SetPartyColors(List<Color> colors)
        {
            this._partyColors = colors;

            if (_visualTilesController == null || _partyColors.IsNullOrEmpty())
                return;

            _visualTilesController.InitPartyColors(_partyColors);
        }

        public void TogglePartyMode(bool on)
        {
            foreach (var tile in _tileDictionary.Values)
            {
                tile.TogglePartyMode(on);
            }
        }

        /// <summary>
        /// Shows tiles in the dictionary's enumeration order and waits after each one, including
        /// the last, before resolving.
        /// </summary>
        private IEnumerator ShowAllTilesRoutine(Promise showPromise)
        {
            foreach (var tile in _tileDictionary.Values)
            {
                tile.SetVisibility(true);
                yield return new WaitForSeconds(TILE_SHOW_INTERVAL);
            }
            showPromise.Resolve();
        }

        #region Event Handlers

        /// <summary>
        /// Walks the model's path tiles by index and sets up only those registered under the same
        /// Id; model entries without a registered tile are skipped. Quest items are synced
        /// afterwards, once the tiles are set up.
        /// </summary>
        private void InitializeTiles()
        {
            IList<PathTileViewData> pathTileData = BoardModel.PathTiles;

            for (int i = 0; i < pathTileData.Count; i++)
            {
                if (_tileDictionary.TryGetValue(i, out var pathTile))
                {
                    var buildingData = BoardModel.GetAttachedBuilding(i).BuildingData;

                    pathTile.SetupTile(pathTileData[i], buildingData);
                    TileSpecialSetup(pathTile, buildingData);
                }
            }

            HandleLayoutQuest();
        }

        /// <summary>
        /// Only acts while the gatcha is still locked and the player is not in transition. The lock
        /// test compares score with the unlock amount: a score of 40 against an amount of 50 gives
        /// locked, 50 against 50 gives unlocked.
        /// </summary>
        private void OnPlayerDataChanged()
        {
            if (VendingMachineModel.IsGatchaUnlocked || PlayerModel.IsInTransition) return;

            var isLocked = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;

            var gatchaBuilding = BoardModel.GetFirstBuildingByType(BuildingType.Gatcha);
            int tileIndex = BoardModel.GetTileIndexByBuildingId(gatchaBuilding.BuildingIndex);
            if (_tileDictionary.TryGetValue(tileIndex, out var pathTile))
            {
                pathTile.SetGatchaState(isLocked, VendingMachineModel.BunniesToUnlockAmount);
            }
        }

        /// <summary>
        /// A building can span several path tiles, so each registered tile of the building is set
        /// up again with the building's current data. A null result from the model means there is
        /// nothing to refresh.
        /// </summary>
        private void OnTileDataChanged(int buildingId)
        {
            var pathTileData = BoardModel.GetAllPathTilesByBuildingId(buildingId);

            if (pathTileData == null)
            {
                return;
            }

            for (int i = 0; i < pathTileData.Length; i++)
            {
                if (_tileDictionary.TryGetValue(pathTileData[i].PathTileIndex, out var pathTile))
                {
                    var buildingData = BoardModel.GetBuildingById(buildingId);
                    pathTile.SetupTile(pathTileData[i], buildingData);
                    TileSpecialSetup(pathTile, buildingData);
                }
            }
        }

        /// <summary>
        /// King tiles get the current king and roll count only on the player's own board and only
        /// while a king exists. Gatcha tiles get their lock state from the same score test as
        /// OnPlayerDataChanged.
        /// </summary>
        private void TileSpecialSetup(IPathTile tile, BuildingData buildingData)
        {
            if (buildingData.Type == BuildingType.CarrotKing && KingStealModel.CurrentKing != null && BoardModel.IsOwnBoard)
            {
                tile.OnKingUpdated(KingStealModel.CurrentKing);
                tile.UpdateKingRolls(KingStealModel.RollsToUnlock);
            }
            else if (buildingData.Type == BuildingType.Gatcha)
            {
                var isLocked = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
                tile.SetGatchaState(isLocked, VendingMachineModel.BunniesToUnlockAmount);
            }
        }

        /// <summary>
        /// Unlike OnPlayerDataChanged, the lock state here comes straight from the model's unlocked
        /// flag rather than from a score comparison.
        /// </summary>
        private void OnGatchaShown()
        {
            var gatchaBuilding = BoardModel.GetFirstBuildingByType(BuildingType.Gatcha);
            int tileIndex = BoardModel.GetTileIndexByBuildingId(gatchaBuilding.BuildingIndex);
            if (_tileDictionary.TryGetValue(tileIndex, out var pathTile))
            {
                pathTile.SetGatchaState(!VendingMachineModel.IsGatchaUnlocked, VendingMachineModel.BunniesToUnlockAmount);
            }
        }

        private void OnTileTakenOver(int buildingId, bool interactive)
        {
            OnTileDataChanged(buildingId);
        }

        private void OnTileTakenBack(int buildingId, BasePlayer occupier)
        {
            OnTileDataChanged(buildingId);
        }

        /// <summary>
        /// Police are only shown on the player's own board and outside the tutorial. tileId serves
        /// both as the dictionary key and as the index into BoardModel.PathTiles.
        /// </summary>
        private void OnPoliceArrivedToTile(int tileId)
        {
            if (!BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial)
            {
                return;
            }
            if (this._tileDictionary.TryGetValue(tileId, out var pathTile))
            {
                pathTile.PutPoliceOnTile(this.BoardModel.PathTiles[tileId]);
            }
        }

        private void OnRefreshPolice()
        {
            if (!BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial)
            {
                return;
            }
            // Re-places police state on every registered tile, reading each tile's model data by
            // its Id.
            foreach (var tileEntry in this._tileDictionary)
            {
                tileEntry.Value.PutPoliceOnTile(this.BoardModel.PathTiles[tileEntry.Value.Id]);
            }
        }

        /// <summary>
        /// Updates the roll count only on king tiles whose building level is above 0 while a king
        /// exists; OnKingUpdated below has no level check.
        /// </summary>
        private void OnKingStealRollsUpdated()
        {
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            foreach (var tile in _tileDictionary)
            {
                BuildingData building = BoardModel.GetAttachedBuilding(tile.Key).BuildingData;
                if (building.Level > 0 && building.Type == BuildingType.CarrotKing && KingStealModel.CurrentKing != null)
                {
                    tile.Value.UpdateKingRolls(KingStealModel.RollsToUnlock);
                }
            }
        }

        private void OnKingUpdated()
        {
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            foreach (var tile in _tileDictionary)
            {
                if (BoardModel.GetAttachedBuilding(tile.Key).BuildingData.Type == BuildingType.CarrotKing && KingStealModel.CurrentKing != null)
                {
                    tile.Value.OnKingUpdated(KingStealModel.CurrentKing);
                }

            }
        }

        /// <summary>
        /// Every registered tile resyncs its quest indicator from its attached building and its
        /// model path tile, whether or not that tile's quest changed.
        /// </summary>
        private void OnQuestDataChanged()
        {
            foreach (var pathTile in _tileDictionary.Values)
            {
                var buildingTile = BoardModel.GetAttachedBuilding(pathTile.Id);
                pathTile.SyncQuestIndicator(buildingTile.BuildingData, BoardModel.GetPathTile(pathTile.Id));
            }
        }

        /// <summary>
        /// When the skin resolves, the contexts of all tiles registered at that moment get the
        /// theme's tile data in one call to the visual controller. The promise is kept so
        /// RegisterTile can theme tiles added later.
        /// </summary>
        private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(skinData =>
            {
                var tileContexes = _tileDictionary.Values.Select(tile => tile.TileContext).ToList();
                _visualTilesController.SetTheme(tileContexes, skinData.ThemeLayoutData.Tile);
            });

            this._currentThemePromise = skinDataPromise;
        }

        /// <summary>
        /// Only a Revert action refreshes the building's tiles. Here they get SetupTile without
        /// TileSpecialSetup, so king and gatcha state are not reapplied.
        /// </summary>
        private void OnLandmarkActionPerformed(LandmarkActionPerformedSignalContext signalContext)
        {
            if (signalContext.ActionType == LandmarkActionType.Revert)
            {
                var pathTilesData = BoardModel.GetAllPathTilesByBuildingId(signalContext.BuildingId);
                for (int i = 0; i < pathTilesData.Length; i++)
                {
                    if (_tileDictionary.TryGetValue(pathTilesData[i].PathTileIndex, out var pathTile))
                    {
                        pathTile.SetupTile(pathTilesData[i], BoardModel.GetBuildingById(signalContext.BuildingId));
                    }
                }
            }
        }

        private void OnLandmarkLocationHighlight(bool showHighlight, BuildingTileData buildingTile)
        {
            // Every highlight is cleared instantly first, so a hide request only clears and a show
            // request leaves just this building's tiles highlighted.
            FadeOutAllTiles(instantly: true);

            if (!showHighlight)
            {
                return;
            }

            var pathTilesData = BoardModel.GetAllPathTilesByBuildingId(buildingTile.BuildingIndex);
            for (int i = 0; i < pathTilesData.Length; i++)
            {
                if (_tileDictionary.TryGetValue(pathTilesData[i].PathTileIndex, out var pathTile))
                {
                    // Highlights each of the building's tiles fully over 0.2 s.
                    pathTile.TweenHighlight(showHighlight ? 1.0f : 0.0f, 0.2f);
                }
            }
        }

        /// <summary>
        /// Drops any earlier path, then computes the move steps from the player's current board
        /// index and the throw result and counts them into _litPathTiles. Diceless moves light the
        /// path at once; other moves wait for the dice animation.
        /// </summary>
        private void OnStartDiceFlowSignal(BoardKings.Dice.Communication.ServerResponseDiceThrow serverResponseDice)
        {
            CleanUpAnyLitPathTiles();

            var playerMoveData = BoardKings.Player.Helpers.PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, PlayerModel.CurrentOnBoardIndex, new BoardKings.Dice.Communication.ThrowResultsData(serverResponseDice));
            CreatePath(playerMoveData.Steps);

            if (serverResponseDice.PlayerMoveType == BoardKings.Dice.Communication.PlayerMoveType.Diceless)
            {
                LightUpPath();
            }
            else
            {
                Action callback = () => { LightUpPath(); return; };
                PostponeAfterDiceAnimation(callback);
            }
        }

        /// <summary>
        /// Does nothing when the response carries no landed tile type. The path is a single step:
        /// the airport's path tile when the landed type is a train station, otherwise the
        /// response's new position.
        /// </summary>
        private void OnStartAttackDiceFlowSignal(BoardKings.Dice.Communication.ServerResponseAttackThrowDice serverResponseAttackThrowDice)
        {
            if (!serverResponseAttackThrowDice.LandedTileType.HasValue)
            {
                return;
            }

            CleanUpAnyLitPathTiles();

            PlayerStepMoveData stepMoveData;

            switch (serverResponseAttackThrowDice.LandedTileType.Value)
            {
                case MingleTileType.TrainStation:
                    var airport = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
                    var airportPathTile = BoardModel.GetPathTileByBuildingId(airport.BuildingIndex);

                    stepMoveData = BoardKings.Player.Helpers.PlayerMovementHelper.GenerateStepData(
                        BoardModel,
                        (byte)airportPathTile.PathTileIndex,
                        true
                    );
                    break;
                default:
                    stepMoveData = BoardKings.Player.Helpers.PlayerMovementHelper.GenerateStepData(
                        BoardModel,
                        serverResponseAttackThrowDice.NewPosition,
                        true
                    );
                    break;

            }

            var stepMoveDatas = new List<PlayerStepMoveData>() { stepMoveData };

            CreatePath(stepMoveDatas);

            Action callback = () => { LightUpPath(); return; };
            PostponeAfterDiceAnimation(callback);
        }

        /// <summary>
        /// AddOnce ties the callback to the next dice animation only. It fires on the first
        /// progress report above 0.7: reports of 0.5, 0.72 and 0.9 run it at 0.72 only, with
        /// wasCalled suppressing the 0.9 report. If progress never passes 0.7, the path is never
        /// lit.
        /// </summary>
        private void PostponeAfterDiceAnimation(Action callback)
        {
            DiceAnimationStartedSignal.AddOnce(diceAnimationPromise =>
            {
                var wasCalled = false;
                diceAnimationPromise.Progress(progress =>
                {
                    if (progress > DICE_ANIMATION_PROGRESS_THRESHOLD && !wasCalled)
                    {
                        callback.SafeInvoke();
                        wasCalled = true;
                    }
                });
            });
        }

        /// <summary>
        /// Instantly zeroes the highlight of every tile on the old path and empties the map, so a
        /// new throw starts with fresh counts and WasLit flags.
        /// </summary>
        private void CleanUpAnyLitPathTiles()
        {
            foreach (var litPathTile in _litPathTiles)
            {
                litPathTile.Key.SetHighlight(0);
            }

            _litPathTiles.Clear();
        }

        /// <summary>
        /// Each step adds one crossing to its tile; steps on indices with no registered tile are
        /// ignored.
        /// </summary>
        private void CreatePath(List<PlayerStepMoveData> playerMoveSteps)
        {
            for (int i = 0; i < playerMoveSteps.Count; i++)
            {
                var playerStepMoveData = playerMoveSteps[i];
                if (_tileDictionary.TryGetValue(playerStepMoveData.PathTileIndex, out var pathTileView))
                {
                    AddToPath(pathTileView);
                }
            }
        }

        /// <summary>
        /// i counts every entry, including ones skipped, so each tile's delay follows its position
        /// in the dictionary's enumeration. WasLit keeps an already lit tile from being tweened
        /// again.
        /// </summary>
        private void LightUpPath()
        {
            var i = 0;
            foreach (var pair in _litPathTiles)
            {
                var tile = pair.Key;
                var playerTile = pair.Value;

                if (!playerTile.WasLit && playerTile.Passbys > 0)
                {
                    playerTile.WasLit = true;
                    tile.TweenHighlight(LIT_TILE_VALUE, LIT_TILE_TWEEN_DURATION, i * LIT_TILE_INTER_DELAY);
                }
                i++;
            }
        }

        /// <summary>
        /// The first crossing creates an entry with a count of 1; later crossings of the same tile
        /// increment it.
        /// </summary>
        private void AddToPath(IPathTile pathTileView)
        {
            if (_litPathTiles.ContainsKey(pathTileView))
            {
                _litPathTiles[pathTileView].Passbys++;
            }
            else
            {
                _litPathTiles[pathTileView] = new PlayerPathTile()
                {
                    Passbys = 1,
                };
            }
        }

        /// <summary>
        /// Decrements the tile's crossing count and drops the entry when it reaches 0; a tile not
        /// on the path is ignored.
        /// </summary>
        private void RemoveFromLitPath(IPathTile pathTileView)
        {
            if (!_litPathTiles.ContainsKey(pathTileView))
            {
                return;
            }

            _litPathTiles[pathTileView].Passbys--;

            if (_litPathTiles[pathTileView].Passbys == 0)
            {
                _litPathTiles.Remove(pathTileView);
            }
        }

        /// <summary>
        /// A tile the path still crosses more than once stays lit and only loses one crossing. For
        /// a count of 2, the first step leaves it lit with 1, and the second step tweens it to 0
        /// and removes it. Registered tiles not on the path are still tweened to 0.
        /// </summary>
        private void UnlightTile(PlayerStepMoveData playerStepMoveData)
        {
            if (_tileDictionary.TryGetValue(playerStepMoveData.PathTileIndex, out var pathTileView))
            {
                if (_litPathTiles.ContainsKey(pathTileView) && _litPathTiles[pathTileView].Passbys > 1)
                {
                    RemoveFromLitPath(pathTileView);
                    return;
                }

                pathTileView.TweenHighlight(UNLIT_TILE_VALUE, UNLIT_TILE_TWEEN_DURATION);
                RemoveFromLitPath(pathTileView);
            }
        }
        #endregion


        #region Tile On Top Visuals

        /// <summary>
        /// The value is stored so RegisterTile applies it to tiles added later.
        /// </summary>
        public void ChangePathTilesVisualsVisibility(bool isVisible)
        {
            this._visualVisibility = isVisible;
            foreach (var tile in _tileDictionary.Values)
            {
                tile.ChangeOnTopVisualsVisibility(_visualVisibility);
            }
        }

        /// <summary>
        /// The animated case sweeps from tile 0 and calls onEnd only when the sweep's promise
        /// resolves. The other case sets resource texts for tile keys within the list's range,
        /// shows all visuals and calls onEnd before returning.
        /// </summary>
        public void ShowBoardTiles(bool animate, List<Economy.BKResource> tileResources, System.Action onEnd = null)
        {
            if (animate)
            {
                AnimatePathTilesVisualsVisibility(true, 0, tileResources).Then(() => { if (onEnd != null) onEnd(); });
                return;
            }
            foreach (var tile in _tileDictionary)
            {
                if (tileResources != null && tileResources.Count > tile.Key)
                {
                    tile.Value.UpdateResourceText(tileResources[tile.Key]);
                }
            }
            ChangePathTilesVisualsVisibility(true);
            if (onEnd != null)
            {
                onEnd();
            }
        }

        /// <summary>
        /// The returned promise resolves after the sweep, the fade-out delay and the start of the
        /// fade-out.
        /// </summary>
        public IPromise AnimatePathTilesVisualsVisibility(bool isVisible, int fromTileIndex, List<Economy.BKResource> tileResources = null)
        {
            var endPromise = new Promise();
            JellyMonoHelper.HelperGameObject.StartCoroutine(AnimatePathTilesVisualsVisibility(endPromise, isVisible, fromTileIndex, tileResources));
            return endPromise;
        }

        /// <summary>
        /// Visits every tile once around the loop from startTileIndex, moving forward when showing
        /// and backward when hiding. Keys 0 to Count - 1 must all be registered, or the dictionary
        /// indexer throws. With 10 tiles, hiding from 3 visits 3, 2, 1, 0, 9, …, 4 and stops on
        /// returning to 3.
        /// </summary>
        private IEnumerator AnimatePathTilesVisualsVisibility(Promise endPromise, bool isVisible, int startTileIndex, List<Economy.BKResource> tileResources)
        {
            var tileIndex = startTileIndex;
            int direction = isVisible ? 1 : -1;
            var endIndex = startTileIndex;
            do
            {
                var pathTile = _tileDictionary[tileIndex];

                if (tileResources != null && tileResources.Count > tileIndex)
                {
                    pathTile.UpdateResourceText(tileResources[tileIndex]);
                }
                pathTile.ChangeOnTopVisualsVisibility(isVisible);
                // The tween lasts as long as the wait between tiles, so each tile reaches its
                // level as the next one starts.
                pathTile.TweenHighlight(isVisible ? LIT_TILE_VALUE : UNLIT_TILE_VALUE, _onBoardVisualsRevealTime, delay: 0);

                // Adding Count before the modulo keeps a backward step from 0 non-negative: (0 - 1
                // + 10) % 10 = 9.
                tileIndex = (tileIndex + direction + _tileDictionary.Count) % _tileDictionary.Count; // NOTE: % for the index overflow
                yield return new WaitForSeconds(_onBoardVisualsRevealTime);
            } while (tileIndex != endIndex);

            // Lets the last revealed tiles stay lit for _onBoardVisualsFadeoutDelay before all
            // highlights fade over 1 s.
            yield return new WaitForSeconds(_onBoardVisualsFadeoutDelay);
            FadeOutAllTiles(instantly: false);
            endPromise.Resolve();
        }

        /// <summary>
        /// Instant mode sets the highlight to 0 directly. Otherwise each tile tweens to 0 over 1 s.
        /// </summary>
        private void FadeOutAllTiles(bool instantly = false)
        {
            foreach (var tileView in this._tileDictionary.Values)
            {
                if (instantly)
                {
                    tileView.SetHighlight(UNLIT_TILE_VALUE);
                }
                else
                {
                    tileView.TweenHighlight(UNLIT_TILE_VALUE, 1.0f);
                }
            }
        }

        /// <summary>
        /// The value is stored so RegisterTile applies it to tiles added later.
        /// </summary>
        public void ChangeProgressionIndicatorsVisibility(bool isVisible)
        {
            this._indicatorVisibility = isVisible;
            foreach (var pathTileMediator in _tileDictionary.Values)
            {
                pathTileMediator.ChangeUpgradeIndicatorsVisibility(_indicatorVisibility);
            }
        }

        #endregion

        /// <summary>
        /// A null distribution hides every item shown so far. Otherwise only the differences
        /// change: with {2, 5} held and {5, 8} new, tile 2 is hidden, tile 8 is shown and tile 5 is
        /// left alone.
        /// </summary>
        private void HandleLayoutQuest()
        {
            if (LayoutQuestService.QuestItemsDistribution == null)
            {
                ShowHideLayoutQuestItems(_layoutQuestTiles, false);
                _layoutQuestTiles.Clear();
                return;
            }

            var tilesToRemove = _layoutQuestTiles.Except(LayoutQuestService.QuestItemsDistribution).ToList();
            ShowHideLayoutQuestItems(tilesToRemove, false);

            var tilesToAdd = LayoutQuestService.QuestItemsDistribution.Except(_layoutQuestTiles).ToList();
            ShowHideLayoutQuestItems(tilesToAdd, true);

            // Stores a copy of the service's list, so the next comparison uses the items held
            // now.
            _layoutQuestTiles = new List<int>(LayoutQuestService.QuestItemsDistribution);
        }

        /// <summary>
        /// Indices with no registered tile are skipped.
        /// </summary>
        private void ShowHideLayoutQuestItems(List<int> tiles, bool state)
        {
            foreach (var tileIndex in tiles)
            {
                if (_tileDictionary.TryGetValue(tileIndex, out var tile))
                {
                    tile.ShowHideLayoutQuestItem(state);
                }
            }
        }

        /// <summary>
        /// Closing the landmark bar fades out the highlights left by OnLandmarkLocationHighlight,
        /// over 1 s.
        /// </summary>
        private void OnUiPanelClosed(UIPanelType panelType)
        {
            if (panelType == UIPanelType.LandmarkBar)
            {
                FadeOutAllTiles(instantly: false);
            }
        }

        /// <summary>
        /// Passbys is the number of path crossings not yet stepped on; WasLit records that
        /// LightUpPath already tweened the tile on.
        /// </summary>
        private class PlayerPathTile
        {
            public int Passbys;
            public bool WasLit;
        }
    }
}
