/*
 * Sends the player from a remote board back to their own board by train. The command retains
 * itself, syncs the selected dice and attaches its handlers before starting the departure. On
 * entering the loop it reports the return with the board data and updated quests; when the
 * player's board is created it ends the loop. On arrival at the station, camera following stops
 * and the command releases itself.
 */
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceDepartFromRemoteToLocalBoardCommand : Command
    {
        #region IoC
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }
        [Inject]
        public BoardData ParamBoardData { get; private set; }
        [Inject]
        public List<BuildingUpgradeData> ParamUpdatedQuests { get; private set; }
        [Inject]
        public IInventoryModel InventoryModel { get; private set; }
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
        [Inject]
        public DiceIdChangedSignal DiceIdChangedSignal { get; set; }
        #endregion IoC

        public override void Execute()
        {
            Retain(); // This command must not get garbage collected before the Train station sequence has completed

            // Dispatches the inventory's selected dice id before the departure starts.
            UpdateDiceModel();

            TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnTrainSystemAnimated);
            // The loop-start and arrival handlers are AddOnce, so each runs a single time for this
            // sequence.
            TrainSystemService.TrainLoopStartedSignal.AddOnce(OnTrainEnteredLoop);
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedToRemoteStation);
            // All handlers are attached before the departure is started.
            TrainSystemService.StartSequenceDepartToLocalBoard.Dispatch();
            BoardCreationFinishedSignal.AddOnce(OnOwnBoardLoaded);
        }

        private void UpdateDiceModel()
        {
            DiceIdChangedSignal.Dispatch(InventoryModel.SelectedDiceId);
        }

        private void OnTrainEnteredLoop()
        {
            // Passes the board data and updated quests injected into this command.
            GotBackToPlayerBoardSignal.Dispatch(ParamBoardData, ParamUpdatedQuests);
        }

        private void OnOwnBoardLoaded()
        {
            TrainSystemService.EndTrainLoopSignal.Dispatch();
        }

        private void OnTrainArrivedToRemoteStation()
        {
            TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnTrainSystemAnimated);
            Release(); // This command can be garbage cleaned since the Train station sequence finished
        }

        /// <summary>
        /// Updates in Move mode are skipped; every other mode snaps the camera to the loop camera
        /// pose.
        /// </summary>
        private void OnTrainSystemAnimated(TrainMovementData movementData)
        {
            if (movementData.TrainMode == TrainModeType.Move)
            {
                return;
            }

            var moveCameraData = new MoveCameraData()
            {
                Immediate = true,
                LookAt = movementData.CameraLookAtLoop,
                WorldPosition = movementData.CameraPositionLoop
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
        }
    }
}
