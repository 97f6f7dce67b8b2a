/*
 * Mediates between a board tile's view and the board, player, session and landmark models, turning
 * tile and building data into paint, damage, occupation, at-risk and quest-progress calls on the
 * view. StrangeIoC fills the [Inject] properties, and the logger is built in PostConstruct.
 * OnRegister waits for the view's TileInitializedSignal before registering this object with the
 * path tile controller as an IPathTile. From then on the controller drives the tile through the
 * public methods. SetupTile runs first the state pass (paint, break, occupy, risk) and then the
 * quest indicator.
 */
using UnityEngine;
using MideRel.Logs;
using BoardKings.Themes.Data;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Scriptables;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Session;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Logs;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Board
{
    public class LayoutTileMediator : BaseMediator<LayoutTileView>, IPathTile
    {
        private const string LOGGER_PREFIX = "LayoutTile";
        
        private IJellyLogger _logger;
        private IBoardSkinData _skinData;

        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public Player.IPlayerModel PlayerModel { get; private set; }
        [Inject] public IPathTileController PathTileController { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IBKLoggingService LoggingService { get; private set; }

        [PostConstruct]
        public void PostConstruct()
        {
            _logger = LoggingService.GetLogger(LOGGER_PREFIX);
        }

        /// <summary>
        /// Id and TileContext are read straight from the view, so they only hold real values once
        /// the view has been initialized.
        /// </summary>
        public int Id
        {
            get { return MediatedView.Id; }
        }
        
        public Layouts.InGame.TileContext TileContext
        {
            get { return MediatedView.TileContext; }
        }

        /// <summary>
        /// Registration waits for the view's initialization signal, so the controller never sees a
        /// tile whose view state has not been set up.
        /// </summary>
        public override void OnRegister()
        {
            MediatedView.TileInitializedSignal.AddListener(Initialize);
        }

        public override void OnRemove()
        {
            // The listener is removed before base.OnRemove so that a late signal cannot register a
            // tile that is being torn down.
            MediatedView.TileInitializedSignal.RemoveListener(Initialize);
            base.OnRemove();
        }

        private void Initialize()
        {
            PathTileController.RegisterTile(this);
        }

        public void ApplyTheme(IBoardSkinData skinData) { }
        
        public void ChangeOnTopVisualsVisibility(bool isVisible) { }
        
        public void ChangeUpgradeIndicatorsVisibility(bool isVisible) { }

        public void Dispose()
        {
            // Destroys the whole tile GameObject, view included. Unity defers the actual
            // destruction to the end of the frame.
            Destroy(gameObject);
        }

        public void OnKingUpdated(Player.MinglePlayer currentKing)
        {
            MediatedView.OnKingUpdated(currentKing);
        }

        public void SetGatchaState(bool isLocked, int bunniesToUnlock)
        {
            MediatedView.SetGatchaState(isLocked, bunniesToUnlock);
        }

        public void PutPoliceOnTile(PathTileViewData tileData)
        {
            // Unlike ResolveTileState, this always passes the tile's real risk type, whatever the
            // board owner or tutorial state.
            MediatedView.SetTileAtRisk(tileData.PathTile.RiskType, tileData.PathTile.HasCop);
        }

        public void SetHighlight(float targetValue)
        {
            MediatedView.SetHighlight(targetValue);
        }

        public void SetupTile(PathTileViewData tileData, BuildingData buildingData)
        {
            ResolveTileState(tileData, buildingData);
            SyncQuestIndicator(buildingData, tileData);
        }

        public void SyncQuestIndicator(BuildingData buildingData, PathTileViewData tileData)
        {
            // The quest bar is only for the player's own board and for tiles that belong to a
            // district. Any other tile gets its bar hidden and nothing more.
            bool shouldRemoveHighlight = !BoardModel.IsOwnBoard ||
                                        tileData.PathTile.District == DistrictType.Empty;
            if (shouldRemoveHighlight)
            {
                MediatedView.HideProgressBar();
                return;
            }

            int buildingLevel = buildingData.LogicalLevel;
            int questTargetLevel = BoardModel.TargetBuildingLevel;
            bool isDamaged = buildingData.IsDamaged;

            // Special and dependency buildings are flagged to CalculateFill, which can fill them
            // differently from regular buildings at the same level against the quest target level.
            float progress01 = TileUpgradeIndicatorState.CalculateFill(buildingLevel, questTargetLevel, 
                BuildingUtils.IsSpecial(buildingData.Type) || BuildingUtils.IsDependency(buildingData.Type));
            // The color type comes from the tile's district, not from buildingData.Type.
            BuildingType buildingType = BuildingUtils.GetBuildingType(tileData.PathTile.District);
            bool isHighlighted = TileUpgradeIndicatorState.CalculateHighlightedState(buildingData.Type, 
                                    isDamaged, buildingLevel, questTargetLevel);

            // Get progress color based on building type
            Color buildingTypeColor = BKGraphicSettings.Settings.GetBuildingTypeColor(buildingType);
            Color buildingTypeUnlitColor = BKGraphicSettings.Settings.GetBuildingTypeUnlitColor(buildingType);
            // Highlighted tiles use the lit district color and all others the unlit one.
            Color progressColor = isHighlighted ? buildingTypeColor : buildingTypeUnlitColor;
            

			MediatedView.UpdateProgressBar(progress01, progressColor);
        }

        public void TweenHighlight(float targetValue, float tweenDuration, float tweenDelay)
        {
            MediatedView.TweenHighlight(targetValue, tweenDuration, tweenDelay);
        }

        public void UpdateKingRolls(int rollsToUnlock)
        {
            MediatedView.UpdateStealTile(rollsToUnlock);
        }

        public void UpdateResourceText(BKResource resourceEarned)
        {
        }
        
        public void ShowHideLayoutQuestItem(bool show)
        {
            MediatedView.ShowHideLayoutQuestItem(show);
        }

        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }

        public void TogglePartyMode(bool on)
        {
            MediatedView.TogglePartyMode(on);
        }

        private void ResolveTileState(PathTileViewData tileData, BuildingData buildingData)
        {
            ResolveTileType(tileData, buildingData);
            // Runs after the paint step. For a destroyed building, BreakPaint may reset the
            // context's current type to Empty unless that type is LayoutGame.
            MediatedView.BreakPaint(buildingData.IsDamaged, buildingData.IsDestroyed());

            if (BoardModel.IsOwnBoard)
            {
                MediatedView.OccupyPaint(buildingData.OccupiedBy != null);
            }

            // Risk is hidden on other players' boards and during the tutorial by sending
            // RiskType.None. HasCop is still passed on, and with the view's default animate flag a
            // None state plays the close animation.
            bool showAtRiskIcon = BoardModel.IsOwnBoard && 
                                !PlayerModel.IsOnTutorial;
            if (showAtRiskIcon)
            {
                MediatedView.SetTileAtRisk(tileData.PathTile.RiskType, tileData.PathTile.HasCop);
            }
            else
            {
                MediatedView.SetTileAtRisk(RiskType.None, tileData.PathTile.HasCop);
            }
        }

        private void ResolveTileType(PathTileViewData tileData, BuildingData buildingData)
        {
            if (BoardModel.IsOwnBoard)
            {
                ResolveTileSingleState(tileData, buildingData);
            }
            else
            {
                ResolveTileMingleState(tileData, buildingData);
            }
        }

        private void ResolveTileMingleState(PathTileViewData tileData, BuildingData buildingData)
        {
            // On a foreign board, an anonymous landmark takes priority over the mingle tile type.
            if (IsAnonymousLandmark(buildingData.LandmarkId))
            {
                MediatedView.LandmarkPaint(LayoutTileView.LanmkarkPaintType.Special);
            }
            else
            {
                MediatedView.MinglePaint(tileData.MingleTileType);
            }
        }

        private void ResolveTileSingleState(PathTileViewData tileData, BuildingData buildingData)
        {
            // Priority on the own board: a mini-game tile wins over a landmark, and a landmark
            // wins over the building type.
            if (tileData.PathTile.HasMiniGame)
            {
                MediatedView.LayoutGamePaint();
            }
            else if (buildingData.LandmarkId != null)
            {
                ResolveTileLandmarkState(buildingData);
            }
            else
            {
                // For example, a Card building at level 0 is painted as Regular, a PiggyBank at
                // level 0 keeps its PiggyBank paint, and a Regular building is Regular at any
                // level.
                bool isResourceTile = IsRegularResourceTile(buildingData);
                BuildingType type = isResourceTile ? BuildingType.Regular : buildingData.Type;
                MediatedView.SinglePaint(type, SessionModel.LastLoginResponse.CardsIncomeMultiplier > 1);
            }
        }

        private bool IsRegularResourceTile(BuildingData buildingData)
        {
            bool isResourceTile = buildingData.Type == BuildingType.Regular;
            bool isLevelZero = buildingData.Level == 0;
            bool isNotPiggyBank = buildingData.Type != BuildingType.PiggyBank;
            return isResourceTile || (isLevelZero && isNotPiggyBank);
        }

        private void ResolveTileLandmarkState(BuildingData buildingData)
        {
            if (buildingData == null || buildingData.LandmarkId == null)
                return;

            // The landmark is looked up before the anonymous check, but its Data is only read in
            // the else branch, where IsAnonymousLandmark has shown that both the landmark and its
            // Data exist.
            Landmark buildingLandmark = LandmarkService.GetLandmarkData(buildingData.LandmarkId.Value);

            if (IsAnonymousLandmark(buildingData.LandmarkId))
            {
                MediatedView.LandmarkPaint(LayoutTileView.LanmkarkPaintType.Special);
            }
            else
            {
                // Landmarks whose bonus is LandCoins get the Regular landmark paint, and every
                // other bonus type gets the Card paint.
                LayoutTileView.LanmkarkPaintType paintType = buildingLandmark.Data.BonusType == LandmarkBonusType.LandCoins ? 
                    LayoutTileView.LanmkarkPaintType.Regular : LayoutTileView.LanmkarkPaintType.Card;

                MediatedView.LandmarkPaint(paintType);
            }
        }

        /// <summary>
        /// A null id means the tile has no landmark (false). An id with no landmark or no landmark
        /// Data counts as anonymous (true) and is painted Special.
        /// </summary>
        private bool IsAnonymousLandmark(int? landmarkId)
        {
            if (landmarkId == null)
                {
                    return false;
                }

            Landmark landmark = LandmarkService.GetLandmarkData(landmarkId.Value);
            return landmark == null || landmark.Data == null;
        }
    }
}
