/*
 * Starts the train's arrival at the local board station, moving Back at Fast speed, dispatches a
 * main UI visibility change and starts a friends data refresh. The command stays retained until
 * the train reports that it has arrived at the station.
 */
using BK.FriendConnector;
using BoardKings.GUI.MainPanel.Signals;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceInitiallyEnterLocalBoardCommand : Command
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        public override void Execute()
        {
            Retain();
            TrainSystemService.IsOnTrain = true;
            // Subscribed before the dispatch so that an arrival raised during the dispatch still
            // releases the command.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedToStation);
            TrainSystemService.TrainEnterLocalBoardStation.Dispatch(TrainDirectionType.Back, TrainSpeedType.Fast);

            SetMainUIVisibilitySignalContext setMainUIVisibilitySignalContext =
                new SetMainUIVisibilitySignalContext(false, true, false);
            SetMainUIVisibilitySignal.Dispatch(setMainUIVisibilitySignalContext);

            UpdateFriendsList();
        }

        private void OnTrainArrivedToStation()
        {
            Release();
        }

        private void UpdateFriendsList()
        {
            // The returned promise is stored on the service, and
            // TrainSequenceDepartToRemoteBoardSelectionCommand waits on it before releasing.
            TrainSystemService.LeaderboardWaitPromise = FriendsManagementService.BeginDataUpdate();
        }
    }
}
