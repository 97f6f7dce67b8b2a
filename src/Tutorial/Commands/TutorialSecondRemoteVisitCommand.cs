/*
 * Runs the player's first trip to another board. After one move it makes sure a train destination
 * is picked, either from the train UI signal or after a 9 s timeout. When the player isn't logged
 * in to Facebook it asks for a name first, then travels to a random board. When the train arrives,
 * a scripted remote visitor appears on tile 26, damages a building and leaves by the airport. The
 * command then waits four moves, and when the player gets back to their own board it restores the
 * train auto-show and the jail fine UI, then releases. _trainSelectionHappened is shared by the
 * signal path and the timer path.
 */
using System;
using System.Collections.Generic;
using BoardKings.External.Facebook;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.GetOutOfJailPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.TrainPanel;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages;
using BoardKings.TrainSystem;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Building;
using BoardKings.Player.Signals;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Board.Data;
using BoardKings.GUI.Popup.Signals;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialSecondRemoteVisitCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public ITrainSystemService TrainSystemService { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public ShowTrainUISignal ShowTrainUISignal { get; private set; }
        [Inject] public RequestGoToBoardSignal RequestGoToBoardSignal { get; set; }
        [Inject] public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public IBKFacebookService BKFacebookService { get; set; }
        /// <summary>
        /// Filled lazily by GetVisitor, so every scripted move message carries the same cloned
        /// player and avatar.
        /// </summary>
        private BasePlayer _firstVisitOwnerPlayer = null;
        #region Internal

        private const byte OTHER_VISITOR_START_TILE_INDEX = 26;
        private const byte OTHER_VISITOR_STEPS_TO_DAMAGE = 2;
        private const byte OTHER_VISITOR_STEPS_TO_TRAIN = 30;
        private const float OTHER_VISITOR_MOVE_TIME = 2f;
        private const int PLAYER_MOVES_BEFORE_JAIL = 4;
        private const float TRAIN_SELECTION_TIME_LIMIT = 9f;
        private bool _trainSelectionHappened;

        /// <summary>
        /// Clears the flag so this run can make its selection. Train auto-show stays off until
        /// OnPlayerGotBack turns it back on.
        /// </summary>
        protected override void InternalExecute()
        {
            Retain();
            _trainSelectionHappened = false;

            ShowTrainUISignal.AddOnce(SendAutoTrainSelection);

            ChangeTrainAutoShowState(false);

            // The 9 s timer starts only after the first move. If ShowTrainUISignal has not fired
            // by then, MakeSureTrainSelectionHappened forces the selection.
            WaitForMoves(1, () =>
            {
                DelayedDispatcher.DelayedPromise(TRAIN_SELECTION_TIME_LIMIT).Finally(MakeSureTrainSelectionHappened);
            });
        }

        private void MakeSureTrainSelectionHappened()
        {
            if (!_trainSelectionHappened)
            {
                SendAutoTrainSelection();
            }
        }

        /// <summary>
        /// Can be reached from both the signal and the timer; the flag stops either caller from
        /// repeating it.
        /// </summary>
        private void SendAutoTrainSelection()
        {
            if (_trainSelectionHappened)
            {
                return;
            }
            _trainSelectionHappened = true;
            // When not logged in, the EnterName popup is shown and the flow continues when it
            // closes. When logged in, the chosen name is stored as empty and the flow continues at
            // once.
            if (!BKFacebookService.IsLoggedIn)
            {
                ClosePopupContext closeContext = new ClosePopupContext();
                closeContext.ClosedPromise.Finally(OnCloseWelcomePopup);
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.EnterName, closeContext));
            }
            else
            {
                TutorialModel.TutorialState.ChosenPlayerName = String.Empty;
                OnCloseWelcomePopup();
            }
        }

        /// <summary>
        /// Copies the chosen name onto the player model, then waits 2 s before requesting travel.
        /// </summary>
        private void OnCloseWelcomePopup()
        {
            PlayerModel.Name = TutorialModel.TutorialState.ChosenPlayerName;
            DelayedDispatcher.Dispatch(ShowTrainBeforeSendingRequest, 2f);
        }

        private void ShowTrainBeforeSendingRequest()
        {
            // The arrival listener is added before the travel request is dispatched, so the
            // arrival is caught. AddOnce lets it fire a single time.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnPlayerFinishedTravel);

            RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData()
            {
                TravelToType = TravelType.Random
            });
        }

        private void OnPlayerFinishedTravel()
        {
            DelayedDispatcher.Dispatch(ShowOtherVisitor, 1f);
        }

        /// <summary>
        /// Places the visitor on tile 26 and announces it with a zero-step move. Each of the
        /// following moves comes 2 s after the previous one.
        /// </summary>
        private void ShowOtherVisitor()
        {
            ResetVisitorPosition(OTHER_VISITOR_START_TILE_INDEX);

            RemotePlayerMoveMessage remotePlayerMoveMessage = GeneratePlayerMove(RealTimeLandingActionType.None, 0);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);

            DelayedDispatcher.Dispatch(MoveOtherVisitorToDamage, OTHER_VISITOR_MOVE_TIME);
        }

        /// <summary>
        /// Moves the visitor 2 steps with a Damage landing.
        /// </summary>
        private void MoveOtherVisitorToDamage()
        {
            RemotePlayerMoveMessage remotePlayerMoveMessage =
                GeneratePlayerMove(RealTimeLandingActionType.Damage, OTHER_VISITOR_STEPS_TO_DAMAGE);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);

            DelayedDispatcher.Dispatch(OtherVisitorExitViaAirport, OTHER_VISITOR_MOVE_TIME);
        }

        /// <summary>
        /// Moves the visitor 30 steps and has it leave by the airport. The jail fine and subtitle
        /// stay hidden while the player makes four more moves, and they return only in
        /// OnPlayerGotBack.
        /// </summary>
        private void OtherVisitorExitViaAirport()
        {
            RemotePlayerMoveMessage remotePlayerMoveMessage =
                GeneratePlayerMove(RealTimeLandingActionType.DidLeaveThroughAirPort, OTHER_VISITOR_STEPS_TO_TRAIN);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);
            ShowHideJailFine(false);

            WaitForMoves(PLAYER_MOVES_BEFORE_JAIL, OnPlayerJailed, false);
        }

        /// <summary>
        /// After the fourth move, waits for a single return to the player's own board before ending
        /// the step.
        /// </summary>
        private void OnPlayerJailed()
        {
            GotBackToPlayerBoardSignal.AddOnce(OnPlayerGotBack);
        }

        /// <summary>
        /// Undoes the UI changes made during the step, then releases the command retained in
        /// InternalExecute.
        /// </summary>
        private void OnPlayerGotBack(BoardData boardData, List<BuildingUpgradeData> quests)
        {
            ChangeTrainAutoShowState(true);
            ShowHideJailFine(true);
            Release();
        }

        protected override BasePlayer GetVisitor()
        {
            // Caches the clone, so later calls return the same player instead of creating a new
            // random avatar.
            if (_firstVisitOwnerPlayer != null)
            {
                return _firstVisitOwnerPlayer;
            }
            _firstVisitOwnerPlayer = TutorialModel.GetTutorialPlayer("TutorialFakeId-2").CloneAsBasePlayer();
            _firstVisitOwnerPlayer.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _firstVisitOwnerPlayer;
            
        }

        protected override string GetVisitorPublicId() => "TutorialFakeId-2";

        /// <summary>
        /// Borrows and returns the displayer directly, passing this as the borrower on both calls.
        /// </summary>
        private void ChangeTrainAutoShowState(bool autoShow)
        {
            ITrainPanelDisplayer displayer = DisplayManager.BorrowDisplayer<ITrainPanelDisplayer>(this);
            displayer.ChangeAutoShowState(autoShow);

            DisplayManager.ReturnDisplayer<ITrainPanelDisplayer>(displayer, this);
        }

        private void ShowHideJailFine(bool show)
        {
            DisplayManager.UseDisplayer<IGetOutOfJailDisplayer>(this, displayer =>
            {
                displayer.ChangeFineVisibility(show);
                displayer.ChangeSubtitleVisiblity(show);
            });
        }


        #endregion

        #region Skip

        /// <summary>
        /// Skipping still leaves a name on the player model: a null choice becomes an empty string
        /// before it is copied.
        /// </summary>
        protected override void SkipStep()
        {
            if (TutorialModel.TutorialState.ChosenPlayerName == null)
            {
                TutorialModel.TutorialState.ChosenPlayerName = String.Empty;
            }
            PlayerModel.Name = TutorialModel.TutorialState.ChosenPlayerName;
        }

        #endregion
    }
}
