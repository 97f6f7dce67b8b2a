/*
 * Shows a double-rounds banner on a remote board when the travel grants more than one round, and
 * hides it for mini-games and on the way back. The rounds count comes from the go-to-board success
 * response or, for loads without a preceding train click, from the last login response.
 * SetRoundsAmount records whether the banner qualifies and writes the count to the view. The
 * banner shows after the camera returns from a train click, at once on a load with no train click,
 * and again after a mini-game that hid it. CleanUp clears the flags on the travel back.
 */
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.Session;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Commands;
using BoardKings.Mingleboard.Data;
using BoardKings.Board.Signals;
using BoardKings.Mingleboard.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.Mingleboard
{
    public class DoubleRoundsMediator : Mediator
    {
        /// <summary>
        /// Decides between showing on board load and waiting for the camera signal registered in
        /// OnTrainPlayerSelected.
        /// </summary>
        private bool _cameFromTrain;
        private bool _goToBoardFailed;
        private bool _miniGameStarted;
        /// <summary>
        /// Written only by SetRoundsAmount, so it keeps its value until the next count arrives.
        /// CleanUp does not change it.
        /// </summary>
        private bool _shouldShowDoubleRounds;
        
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public DoubleRoundsView DoubleRoundsView { get; private set; }
        
        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; private set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }
        
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }

        [Inject]
        public ResponseGoToBoardSuccessSignal ResponseGoToBoardSuccessSignal { get; private set; }

        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; private set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public MiniGameFinishedSignal MiniGameFinishedSignal { get; private set; }

        public override void OnRegister()
        {
            TrainUIPlayerButtonClickedSignal.AddListener(OnTrainPlayerSelected);
            ResponseGoToBoardFailedSignal.AddListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            ResponseGoToBoardSuccessSignal.AddListener(OnGoToBoardSuccess);

            BuildingTakenOverDuringAttackSignal.AddListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.AddListener(OnMiniGameStarted);
            BuildingDestroyedSignal.AddListener(OnMiniGameStarted);
            MiniGameFinishedSignal.AddListener(OnMiniGameFinished);
        }

        public override void OnRemove()
        {
            TrainUIPlayerButtonClickedSignal.RemoveListener(OnTrainPlayerSelected);
            ResponseGoToBoardFailedSignal.RemoveListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            ResponseGoToBoardSuccessSignal.RemoveListener(OnGoToBoardSuccess);

            BuildingTakenOverDuringAttackSignal.RemoveListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.RemoveListener(OnMiniGameStarted);
            BuildingDestroyedSignal.RemoveListener(OnMiniGameStarted);
            MiniGameFinishedSignal.RemoveListener(OnMiniGameFinished);
        }
        
        /// <summary>
        /// Unlike BadBloodMediator, this needs no revenge window. Any event flagged inactive on a
        /// remote board hides the banner and arms the finish handler.
        /// </summary>
        private void OnMiniGameStarted(int buildingIndex, bool isInactive)
        {
            if (!isInactive || BoardModel.IsOwnBoard)
            {
                return;
            }
            
            _miniGameStarted = true;

            DoubleRoundsView.ResetToDefault();
        }
        
        /// <summary>
        /// Goes through ShowDoubleRounds, so the failure and rounds checks still apply after the
        /// mini-game.
        /// </summary>
        private void OnMiniGameFinished()
        {
            if (!_miniGameStarted)
            {
                return;
            }
            
            _miniGameStarted = false;
            
            ShowDoubleRounds();
        }

        /// <summary>
        /// The travel-back handler is registered on every remote load, whether or not the banner is
        /// shown.
        /// </summary>
        private void OnBoardDataLoaded(BoardData boardData, bool isReaload)
        {
            if (BoardModel.IsOwnBoard)
            {
                return;
            }

            if (!_cameFromTrain)
            {
                // The count is stored before showing, because ShowDoubleRounds depends on the flag
                // this call sets.
                SetRoundsAmount(SessionModel.LastLoginResponse.RoundsCount);
                ShowDoubleRounds();
            }
            
            StartTravelBackToOwnBoardTrainSequenceSignal.AddOnce(GoBackToLocalBoard);
        }
        
        private void OnTrainPlayerSelected(TrainPlayerClickData unused)
        {
            _goToBoardFailed = false;
            _cameFromTrain = true;
            
            // The banner shows once, after the camera returns. At that point ShowDoubleRounds
            // reads whatever count SetRoundsAmount last stored.
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddOnce(ShowDoubleRounds);
        }
        
        private void OnGoToBoardSuccess(RequestGoToBoardData unused, ServerResponseGoToBoard response)
        {
            SetRoundsAmount(response.RoundsCount);
        }
        
        /// <summary>
        /// A count of 2 sets the flag and writes "2" to every view text field. A count of 1 or 0
        /// clears the flag but still writes the text.
        /// </summary>
        private void SetRoundsAmount(int roundsCount)
        {
            _shouldShowDoubleRounds = roundsCount > 1;
            
            DoubleRoundsView.SetRoundsAmount(roundsCount);
        }

        private void OnGoToBoardFailed(Mingleboard.Data.ServerResponseGoToBoard unused)
        {
            _goToBoardFailed = true;
        }
        
        /// <summary>
        /// Single guard for every show path.
        /// </summary>
        private void ShowDoubleRounds()
        {
            if(_goToBoardFailed || !_shouldShowDoubleRounds)
            {
                return;
            }

            DoubleRoundsView.ShowDoubleRounds();
        }
        
        /// <summary>
        /// Hides the banner without animation and clears the flags. The travel-back parameters are
        /// not used.
        /// </summary>
        private void GoBackToLocalBoard(BoardData boardData, List<BuildingUpgradeData> buildingsUpgradeData)
        {
            DoubleRoundsView.ResetToDefault();
            
            CleanUp();
        }

        private void CleanUp()
        {
            _cameFromTrain = false;
            _goToBoardFailed = false;
            _miniGameStarted = false;
        }
    }
}
