/*
 * Runs a scripted second visitor on the player's own board. After the player's first move, the
 * visitor appears on tile 12, damages a building and moves on, then walks into jail, with each
 * move 2 s apart. While it walks, a fake fix quest is added and the player is expected to repair
 * the building. Three flags make FinishFixStep continue only when the building is fixed, the
 * visitor is jailed and no fix zoom is pending. After that the camera zooms to the jail, the
 * police cash effects play, the visitor pays the fine, and the command is released 2 s later.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Player.Signals;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialSecondVisitorCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        #region Internal

        private const byte VISITOR_START_TILE_INDEX = 12;
        private const byte VISITOR_STEPS_TO_DAMAGE = 3;
        private const byte VISITOR_STEPS_FIRST_MOVE = 4;
        private const byte VISITOR_STEPS_TO_POLICE = 6;
        private const float VISITOR_MOVE_TIME = 2f;
        private const float DELAY_BEFORE_ZOOM_TO_FIX = 1.50f;
        private const float DELAY_BEFORE_JAIL_EXIT = 1.50f;
        private const float TIME_BEFORE_JAIL_FINE_APPEAR = 2.00f;      
        private const float DELAY_BEFORE_CARROTS_EFFECT = 0.70f;
        private const float DELAY_BEFORE_STARS_EFFECT = 0.8f;
        private const float DELAY_BEFORE_CAMERA_ZOOM_TO_JAIL = 0.20f;
        /// <summary>
        /// Filled lazily by GetVisitor, so every message uses the same cloned player and avatar.
        /// </summary>
        private BasePlayer _secondVisitor;
        /// <summary>
        /// Set only by the fix quest callback.
        /// </summary>
        private bool _wasBuildingFixed;
        /// <summary>
        /// Set 2 s after the police move is sent.
        /// </summary>
        private bool _isVisitorJailed;
        /// <summary>
        /// True while the fix zoom is pending or playing, which keeps FinishFixStep from starting
        /// the jail zoom.
        /// </summary>
        private bool _waitForZoom;

        protected override void InternalExecute()
        {
            Retain();
            WaitForMoves(1, OnPlayerMoved);
        }

        private void OnPlayerMoved()
        {
            ChangeMainButtonVisibility(false,false);
            CreateSecondVisitor();
        }

        private void CreateSecondVisitor()
        {
            ResetVisitorPosition(VISITOR_START_TILE_INDEX);

            RemotePlayerMoveMessage remotePlayerMoveMessage = GeneratePlayerMove(RealTimeLandingActionType.None, 0);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);

            DelayedDispatcher.Dispatch(VisitorMoveToDamage, VISITOR_MOVE_TIME);
        }

        private void VisitorMoveToDamage()
        {
            RemotePlayerMoveMessage remotePlayerMoveMessage =
                GeneratePlayerMove(RealTimeLandingActionType.Damage, VISITOR_STEPS_TO_DAMAGE);

            // The owner's score drops by one default base building score. For example, a
            // BaseBuildingScore of 100 gives a delta of -100.
            remotePlayerMoveMessage.BoardOwnerScoreDelta = -MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);

            DelayedDispatcher.Dispatch(VisitorFirstMove, VISITOR_MOVE_TIME);
        }

        private void VisitorFirstMove()
        {
            RemotePlayerMoveMessage remotePlayerMoveMessage = GeneratePlayerMove(RealTimeLandingActionType.None, VISITOR_STEPS_FIRST_MOVE);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);
            // The fix quest and its listener are set up before the visitor walks to the police, so
            // the player can repair the building while the visitor moves.
            AddFixQuest();
            WaitForBuildingQuest(OnBuildingFixed);
            DelayedDispatcher.Dispatch(VisitorMoveToPolice, VISITOR_MOVE_TIME);
        }

        private void VisitorMoveToPolice()
        {
            RemotePlayerMoveMessage remotePlayerMoveMessage =
                GeneratePlayerMove(RealTimeLandingActionType.EnterJail, VISITOR_STEPS_TO_POLICE);
            TutorialEventProvider.SendMessage(remotePlayerMoveMessage);
            DelayedDispatcher.Dispatch(VisitorEnteredJail, VISITOR_MOVE_TIME);
        }

        /// <summary>
        /// _waitForZoom is set here, so a fix that lands during the 1.5 s wait doesn't start the
        /// jail zoom early. ZoomToFix then decides what happens next.
        /// </summary>
        private void VisitorEnteredJail()
        {
            _isVisitorJailed = true;
            _waitForZoom = true;
            DelayedDispatcher.Dispatch(ZoomToFix, DELAY_BEFORE_ZOOM_TO_FIX);
        }

        /// <summary>
        /// If the building isn't fixed yet, the camera zooms to it, and afterwards FinishFixStep
        /// still waits for OnBuildingFixed. If it is already fixed, the zoom is skipped and the
        /// step goes straight to the jail.
        /// </summary>
        private void ZoomToFix()
        {
            if (!_wasBuildingFixed)
            {
                _waitForZoom = true;
                DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
                {
                    StartMoveCamera(displayer.FixCameraDirectionData, false,OnZoomToFixDone);
                });
            }
            else
            {
                _waitForZoom = false;
                FinishFixStep();
            }
        }

        private void OnZoomToFixDone()
        {
            _waitForZoom = false;
            FinishFixStep();
        }
        private void OnBuildingFixed(ServerResponseBuildingUpgrade serverResponseBuildingUpgrade,BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            _wasBuildingFixed = true;
            FinishFixStep();
        }

        /// <summary>
        /// Every path into this method checks the same three flags. For example, a fix that arrives
        /// during the fix zoom returns here with _waitForZoom still true, and the jail zoom then
        /// starts from OnZoomToFixDone.
        /// </summary>
        private void FinishFixStep()
        {
            bool doneWithSecondStep = _wasBuildingFixed && _isVisitorJailed && !_waitForZoom;
            if (doneWithSecondStep)
            {
                DelayedDispatcher.Dispatch(ZoomToPoliceAndJail, DELAY_BEFORE_CAMERA_ZOOM_TO_JAIL);
            }
        }

        private void ZoomToPoliceAndJail()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this,displayer =>
            {
                StartMoveCamera(displayer.JailCameraDirectionData, false, OnZoomToJailDone);
            });
        }

        private void OnZoomToJailDone()
        {
            // The carrots effect plays at 0.7 s and the exit at 1.5 s. The exit schedules the
            // carrots effect again for 0.7 s later, at about 2.2 s.
            DelayedDispatcher.Dispatch(ShowCarrotsEffectToPolice, DELAY_BEFORE_CARROTS_EFFECT);
            DelayedDispatcher.Dispatch(VisitorExitViaFine, DELAY_BEFORE_JAIL_EXIT);
        }

        private void ShowCarrotsEffectToPolice()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                DelayedDispatcher.Dispatch(() => displayer.ShowPoliceRisingStarsEffect(), DELAY_BEFORE_STARS_EFFECT);
                displayer.ShowCashJailToPoliceEffect();
            }); 
        }

        private void VisitorExitViaFine()
        {
            DelayedDispatcher.Dispatch(ShowCarrotsEffectToPolice, DELAY_BEFORE_CARROTS_EFFECT);

            // Sends the fine payment for the cached visitor on the player's board.
            TutorialEventProvider.SendMessage(new RemotePlayerPayJailFineMessage()
            {
                Player = GetVisitor(),
                SenderPublicPlayerId = "TutorialFakeId-3",
                TargetPublicBoardId = BoardModel.PublicBoardId
            });
            

            // Releases the command retained in InternalExecute 2 s after the fine is sent.
            DelayedDispatcher.Dispatch(LateFinishUp, 2f);
        }

        private void LateFinishUp()
        {
            Release();
        }

        private void AddFixQuest()
        {
            // Copies the current upgrade data, appends the fake fix upgrade, and writes the whole
            // array back.
            List<BuildingUpgradeData> buildingUpgradeData = new List<BuildingUpgradeData>(QuestModel.CopyBuildingUpgradeData());
            BuildingUpgradeData tutorialBuildingUpgradeData = TutorialConsts.FakeFixBuildingUpgrade();
            buildingUpgradeData.Add(tutorialBuildingUpgradeData);
            QuestModel.SetBuildingUpgradeData(buildingUpgradeData.ToArray(), false);
        }

        protected override BasePlayer GetVisitor()
        {
            if (_secondVisitor != null)
            {
                return _secondVisitor;
            }
            _secondVisitor = TutorialModel.GetTutorialPlayer("TutorialFakeId-3").CloneAsBasePlayer();
            _secondVisitor.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _secondVisitor;
        }

        protected override string GetVisitorPublicId()
            => "TutorialFakeId-3";
        #endregion

        #region Skip

        /// <summary>
        /// Skipping only hides the main button. No visitor, quest or camera steps run.
        /// </summary>
        protected override void SkipStep()
        {
            ChangeMainButtonVisibility(false,false);
        }

        #endregion
    }
}
