/*
 * Runs the piggy bank tutorial step. It waits for the player's roll and zooms the camera to the
 * piggy bank while the move plays. It then shows the carrots currency and the cash-to-piggy
 * effects, reports a level-1 piggy bank upgrade to analytics, and raises the board's piggy bank to
 * level 1. Finally it returns the camera and redraws the board tiles. Two tokened actions, the
 * move wait and the zoom, run side by side, and FinishedTokenedActions carries the chain on from
 * there. The command is retained from InternalExecute until EndStep releases it, once the tile
 * display reports it has finished.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.MainPanel;
using BoardKings.LoginSettings;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils;
using BoardKings.Audio.SFX;
using BoardKings.Building.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialGetPiggyBankCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        //Model
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        //Command
        #region Internal

        private const float DELAY_BEFORE_PIGGY_BANK_APPEAR = 0.5f;
        private const float DELAY_BEFORE_NO_CASH_PIGGY_BANK_APPEAR = 0.8f;
        private const float DELAY_BEFORE_STARS_EFFECT = 1.55f;
        private const float DELAY_BEFORE_CAMERA_RESET = 2.30f;
        private const float DELAY_BEFORE_CAMERA_ZOOM = 2.00f;

        /// <summary>
        /// Retain keeps the command alive through the delayed chain that follows, and EndStep
        /// balances it with Release. The zoom is scheduled from the start of the roll, while the
        /// tokened move wait runs alongside it.
        /// </summary>
        protected override void InternalExecute()
        {
            Retain();
            WaitForStartMove(OnMoveStarted, true);
            StartTokenedAction(WaitForPlayerMoves);
        }

        /// <summary>
        /// Waits DELAY_BEFORE_CAMERA_ZOOM (2.0 s) after the move starts, then runs the zoom as its
        /// own tokened action, so the step also waits on the camera.
        /// </summary>
        private void OnMoveStarted()
        {
            DelayedDispatcher.Dispatch(() =>
            {
                StartTokenedAction(ZoomToPiggyBank);
            }, DELAY_BEFORE_CAMERA_ZOOM);
        }

        /// <summary>
        /// After one move, hides the main button and finalizes the move token. The rest of the step
        /// also waits on the zoom token.
        /// </summary>
        private void WaitForPlayerMoves(string moveToken)
        {
            WaitForMoves(1, () =>
            {
                ChangeMainButtonVisibility(false,false);
                FinalizeWithToken(moveToken);
            },true);
        }

        /// <summary>
        /// The camera target comes from the effects displayer. The zoom token is finalized only in
        /// the camera move's completion callback, so nothing continues until the camera has
        /// arrived.
        /// </summary>
        private void ZoomToPiggyBank(string zoomToken)
        {
            Action finalizeCallback = () =>
            {
                FinalizeWithToken(zoomToken);
            };
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                CameraDirectionData cameraDirectionData = displayer.NoCashPiggyBankCameraDirectionData;
                StartMoveCamera(cameraDirectionData, false, finalizeCallback);
            });
        }

        /// <summary>
        /// Timeline from here: the currency and cash effects start at once, the stars appear 1.55 s
        /// later, the building upgrade comes at 0.8 s, and the camera reset follows 2.3 s after
        /// that, about 3.1 s in.
        /// </summary>
        protected override void FinishedTokenedActions()
        {
            base.FinishedTokenedActions();
            ShowCarrotsCurrency();
            ShowCarrotsAnimation();
            ReportPiggyAnalytics();
            float delay = DELAY_BEFORE_NO_CASH_PIGGY_BANK_APPEAR;
            DelayedDispatcher.Dispatch(ShowPiggyBankBuilding,delay);
        }

        /// <summary>
        /// Builds a separate BuildingData that describes a level-1 piggy bank for the upgrade event
        /// only. The board's own building is changed later, in ShowPiggyBankBuilding.
        /// </summary>
        private void ReportPiggyAnalytics()
        {
            BuildingData buildingData = new BuildingData();
            buildingData.Level = 1;
            buildingData.Type = BuildingType.PiggyBank;

            BKAnalyticsEventUpgradeBuilding upgradeEvent = new BKAnalyticsEventUpgradeBuilding(0,0, buildingData,null,
                BKAnalyticsEventUpgradeBuilding.TriggerType.Board, 0, null, null, null);
            ReportToAnalytics(upgradeEvent);
        }

        /// <summary>
        /// Sets the first piggy bank on the board model to level 1, then dispatches its index so
        /// listeners can refresh that building.
        /// </summary>
        private void ShowPiggyBankBuilding()
        {
            BuildingTileData piggyData = BoardModel.GetFirstBuildingByType(BuildingType.PiggyBank);
            piggyData.BuildingData.Level = 1;

            SFXManager.Play("DependencyUpgrade");
            BuildingDataChangedSignal.Dispatch((int)piggyData.BuildingIndex);
            DelayedDispatcher.Dispatch(ResetCamera, DELAY_BEFORE_CAMERA_RESET);
        }

        /// <summary>
        /// The camera return and the tile display start together. EndStep runs from the tiles'
        /// completion callback, so the step ends only after the tiles are shown.
        /// </summary>
        void ResetCamera()
        {
            ReturnCameraToDefault();
            ShowBoardVisuals(true,EndStep);
        }

        private void ShowCarrotsAnimation()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // The stars are delayed 1.55 s and use the displayer captured in this callback.
                // The cash effect starts immediately.
                DelayedDispatcher.Dispatch(()=> displayer.ShowPiggyRisingStarsEffect(), DELAY_BEFORE_STARS_EFFECT);
                displayer.ShowCashToPiggyBankEffect();
            }); 
        }

        void ShowCarrotsCurrency()
        {
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.ShowHideCurrencyDisplay(CurrencyDisplayType.Carrots, true);
            });
        }

        void ShowBoardVisuals(bool animate, Action onEnd = null)
        {
            DisplayManager.UseDisplayer<ITilesDisplayer>(this, tilesDisplayer =>
            {
                List<BKResource> passbyResources = GetPassbyResources();
                tilesDisplayer.ShowBoardTiles(animate, passbyResources, onEnd);
            });
        }

        /// <summary>
        /// Builds one bonus per path tile, in path order, from the building attached to that tile.
        /// Special progression buildings get a bonus set by the board's progression level. Other
        /// buildings get one set by their level and house order position.
        /// </summary>
        List<BKResource> GetPassbyResources()
        {
            List<BKResource> passbyResources = new List<BKResource>();

            for (int i = 0; i < BoardModel.PathTiles.Count; i++)
            {
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding((byte)i);

                BKResource bonusResource =
                    BuildingUtils.IsSpecialProgressionBuilding(buildingTileData.BuildingData)
                        ? LoginSettingsModel.GetSpecialBuildingPassbyBonus(BoardModel.ProgressionLevel)
                        : LoginSettingsModel.GetRegularBuildingPassbyBonus(buildingTileData.BuildingData.Level,
                            BoardModel.GetHouseOrderPosition(buildingTileData.BuildingIndex));

                passbyResources.Add(bonusResource);
            }

            return passbyResources;
        }

        /// <summary>
        /// Brings the main button back, then calls Release to balance the Retain in
        /// InternalExecute.
        /// </summary>
        private void EndStep()
        {
            ChangeMainButtonVisibility(true, false);
            Release();
        }

        #endregion

        #region Skip
		
        /// <summary>
        /// Reaches the visible end state at once: the currency is shown, the camera snaps back and
        /// the tiles appear without animation. No effects, analytics or piggy bank level change are
        /// applied here.
        /// </summary>
        protected override void SkipStep()
        {
            ShowCarrotsCurrency();
            ReturnCameraToDefaultImmediate();
            ShowBoardVisuals(false);
        }

        #endregion
    }
}
