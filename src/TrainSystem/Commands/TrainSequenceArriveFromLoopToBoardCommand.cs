/*
 * Plays the train's arrival at a board from its loop. The command retains itself, shows the board
 * owner's sign, keeps the camera on the loop pose for every non-moving animation update, ends the
 * loop and refreshes the owner's friends-leaderboard entry. On arrival at the station, camera
 * following stops, the sign stays for a fixed delay, animates out and is hidden, and the main UI
 * is shown again before the command releases itself.
 */
using BoardKings.Board;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Navigation;
using BoardKings.Player.Profile;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceArriveFromLoopToBoardCommand : Command
    {
        /// <summary>
        /// How long the sign stays up after arrival before it animates out.
        /// </summary>
        private const float TRAIN_STATION_PLAYER_SIGN_DISPLAY_SECONDS = 1.0f;

        #region IoC
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public ILeaderboardModel LeaderboardModel { get; private set; }
        [Inject]
        public INavigationService NavigationService { get; private set; }
        #endregion IoC


        public override void Execute()
        {
            Retain(); // This command must not get garbage collected before the Train station sequence has completed

            TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnTrainSystemAnimated);
            // AddOnce, so only the first arrival is handled; camera following is removed in that
            // handler.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedToRemoteStation);

            TrainSystemService.TrainStationMinglePlayerSign.UpdateTitle(BoardModel.BoardOwner, ProfilePictureProvider);
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(true);

            // Both listeners are in place before the loop is ended.
            TrainSystemService.EndTrainLoopSignal.Dispatch();
            UpdateBoardOwnerInLeaderboard();
        }

        private void OnTrainArrivedToRemoteStation()
        {
            TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnTrainSystemAnimated);
            WaitDisplayTrainStationMinglePlayerSign();
        }

        private void WaitDisplayTrainStationMinglePlayerSign()
        {
            DelayedDispatcher.Dispatch(AnimateSignOut, TRAIN_STATION_PLAYER_SIGN_DISPLAY_SECONDS);
        }

        private void AnimateSignOut()
        {
            TrainSystemService.TrainStationMinglePlayerSign.AnimateOut(OnTrainStationSignSequenceFinished);
        }

        private void OnTrainStationSignSequenceFinished()
        {
            HideMinglePlayerSign();

            // Without a navigation offer, the main UI is shown without the tournament navigation
            // option.
            bool userCanNavigateTopAvailableTournament = NavigationService.NavigationOffer == null ? false : NavigationService.NavigationOffer.AvailableInMingle;
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, userCanNavigateTopAvailableTournament));
            Release(); // This command can be garbage cleaned since the Train station sequence finished
        }

        private void HideMinglePlayerSign()
        {
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(false);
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

        private void UpdateBoardOwnerInLeaderboard()
        {
            LeaderboardModel.UpdateSingleFriendsLeaderboardItem(BoardModel.BoardOwner, LeaderBoardType.Friends);
        }
    }
}
