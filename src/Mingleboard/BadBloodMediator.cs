/*
 * Shows a revenge countdown panel while the local player is on another player's board, and hides
 * it on the way back. The revenge end timestamp comes from a train player click or, when no click
 * came before the load, from the last login response. OnBoardDataLoaded then fills in both
 * portraits, starts the view's ticker and registers a one-shot handler for the travel back to the
 * own board. A mini-game on the remote board hides the panel, and the end of that mini-game shows
 * it again. The four private flags are shared by these handlers, and only CleanUp resets them
 * together.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Game.Session;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Commands;
using BoardKings.Mingleboard.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Signals;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building.Signals;
using BoardKings.Themes;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Mingleboard
{
    public class BadBloodMediator : Mediator
    {
        /// <summary>
        /// Set by a train click. On board load it decides where the timestamp comes from, and
        /// whether the panel shows at once or waits for the camera.
        /// </summary>
        private bool _cameFromTrain;
        /// <summary>
        /// Null means there is no revenge window, and every show path checks it first.
        /// </summary>
        private long? _revengeTimeEndTimeStamp;
        /// <summary>
        /// Set when a go-to-board response fails, so that a later show request is ignored. The next
        /// train click or CleanUp clears it.
        /// </summary>
        private bool _goToBoardFailed;
        /// <summary>
        /// Remembers that this mediator hid the panel for a mini-game, so that only the end of that
        /// mini-game reopens it.
        /// </summary>
        private bool _miniGameStarted;

        private Sprite _removePlayerSprite;
        private Sprite _playerSprite;

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public BadBloodView BadBloodView { get; private set; }

        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }

        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }

        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public MiniGameFinishedSignal MiniGameFinishedSignal { get; private set; }

        /// <summary>
        /// Subscribes every handler. OnRemove removes the same delegates, so a removed mediator is
        /// not called by these signals. The view receives its time services here, before any
        /// SetUpTimer call can reach it.
        /// </summary>
        public override void OnRegister()
        {
            TrainUIPlayerButtonClickedSignal.AddListener(OnTrainUIPlyaerClicked);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            ResponseGoToBoardFailedSignal.AddListener(OnGoToBoardFailed);

            BadBloodView.Initilize(ServerTimeTranslator, TimerRunner);

            BuildingTakenOverDuringAttackSignal.AddListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.AddListener(OnMiniGameStarted);
            BuildingDestroyedSignal.AddListener(OnMiniGameStarted);

            MiniGameFinishedSignal.AddListener(ONMiniGameFinished);
        }

        public override void OnRemove()
        {
            TrainUIPlayerButtonClickedSignal.RemoveListener(OnTrainUIPlyaerClicked);
            ResponseGoToBoardFailedSignal.RemoveListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);

            BuildingTakenOverDuringAttackSignal.RemoveListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.RemoveListener(OnMiniGameStarted);
            BuildingDestroyedSignal.RemoveListener(OnMiniGameStarted);
            MiniGameFinishedSignal.RemoveListener(ONMiniGameFinished);
        }

        /// <summary>
        /// Hides the panel only when a revenge window exists, the event is flagged inactive and the
        /// board is remote. In any other case the panel and the flag stay as they are.
        /// </summary>
        private void OnMiniGameStarted(int buildingIndex, bool isInactive)
        {
            if (!_revengeTimeEndTimeStamp.HasValue || !isInactive || BoardModel.IsOwnBoard)
            {
                return;
            }

            _miniGameStarted = true;

            CloseBadBloodUI();
        }

        /// <summary>
        /// A fresh SetUpTimer is needed because hiding the panel stops the view's ticker once the
        /// exit animation ends.
        /// </summary>
        private void ONMiniGameFinished()
        {
            if (!_revengeTimeEndTimeStamp.HasValue || !_miniGameStarted)
            {
                return;
            }

            _miniGameStarted = false;
            BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);

            StartBadBloodUI();
        }

        /// <summary>
        /// Runs on every board load. Own boards are skipped, so the panel is never prepared there.
        /// </summary>
        private void OnBoardDataLoaded(BoardData boardData, bool isReaload)
        {
            if (BoardModel.IsOwnBoard)
            {
                return;
            }

            // Without a preceding train click, the window comes from the login response instead of
            // from click data.
            if (!_cameFromTrain)
            {
                _revengeTimeEndTimeStamp = SessionModel.LastLoginResponse.RevengeTimeEndTimeStamp;
            }

            if (!_revengeTimeEndTimeStamp.HasValue)
            {
                return;
            }

            SetPlayersSprites();

            BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);

            // After a train click, the panel waits for the camera signal registered in
            // OnTrainUIPlyaerClicked instead of showing now.
            if (!_cameFromTrain)
            {
                StartBadBloodUI();
            }

            // With AddOnce the handler runs for one travel back only, and each later remote load
            // registers it again.
            StartTravelBackToOwnBoardTrainSequenceSignal.AddOnce(GoBackToLocalBoard);
        }

        /// <summary>
        /// The view setters are not called here. They are handed to the loaders as UpdateSprite
        /// callbacks, so the view gets its images whenever the loaders invoke them.
        /// </summary>
        private void SetPlayersSprites()
        {
            var boardOwnerLoader = ProfilePictureProvider.GetProfilePictureLoader(BoardModel.BoardOwner);
            boardOwnerLoader.UpdateSprite = BadBloodView.SetRemotePlayerImage;

            var playerLoader = ProfilePictureProvider.GetProfilePictureLoader(PlayerModel.GetPlayerDataClone());
            playerLoader.UpdateSprite = BadBloodView.SetPlayerImage;
        }

        /// <summary>
        /// A train click starts a new travel. The failure flag is cleared, and the click's
        /// timestamp replaces any earlier one, even when the new value is null.
        /// </summary>
        private void OnTrainUIPlyaerClicked(TrainPlayerClickData trainPlayerClickData)
        {
            _goToBoardFailed = false;
            _cameFromTrain = true;
            _revengeTimeEndTimeStamp = trainPlayerClickData.RevengeTimeEndTimeStamp;

            if(!trainPlayerClickData.RevengeTimeEndTimeStamp.HasValue)
            {
                return;
            }

            // The panel opens only after the camera returns to its default position, and only for
            // this one dispatch.
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddOnce(StartBadBloodUI);
        }

        private void OnGoToBoardFailed(Mingleboard.Data.ServerResponseGoToBoard serverResponseGoToBoard)
        {
            _goToBoardFailed = true;
        }

        /// <summary>
        /// Shared guard for every show path, so a failed travel never opens the panel.
        /// </summary>
        private void StartBadBloodUI()
        {
            if(_goToBoardFailed)
            {
                return;
            }

            BadBloodView.ShowBadBloodUI(true);
        }

        /// <summary>
        /// Matches the travel-back signal's parameters. The board data and upgrade list are not
        /// used.
        /// </summary>
        private void GoBackToLocalBoard(BoardData boardData, List<BuildingUpgradeData> BuildingsUpgradeData)
        {
            CloseBadBloodUI();
            CleanUp();
        }

        private void CloseBadBloodUI()
        {
            BadBloodView.ShowBadBloodUI(false);
        }

        /// <summary>
        /// Resets all four flags, so the next travel starts from the same state as a new mediator.
        /// </summary>
        private void CleanUp()
        {
            _cameFromTrain = false;
            _revengeTimeEndTimeStamp = null;
            _goToBoardFailed = false;
            _miniGameStarted = false;
        }
    }
}
