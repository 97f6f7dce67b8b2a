/*
 * Connects the camera view to the rest of the game. It listens to the camera service's command
 * signals, the back-panel pointer signals, the unjail signal and board loading, and turns them
 * into calls on a view that a subclass supplies. A small state machine in _currentState (Idle,
 * Transitioning, LockedToPosition) works with a drag flag and an interaction flag. ChangeState and
 * SyncCameraState together decide whether the user may move the camera, which is allowed only
 * while a back-panel drag is active and the state is Idle. When the view reports a finished move,
 * follow, zoom-out or reset, the state returns to Idle or stays locked, and matching completion
 * signals are dispatched on the service.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GUI.Signals;
using BoardKings.Logs;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Types;
using MideRel.Logs;
using strange.extensions.mediation.impl;

namespace BoardKings.GameCamera
{
    public abstract class BaseGameCameraMediator : Mediator
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public BackPanelViewPointerUpSignal BackPanelViewPointerUpSignal { get; set; }

        [Inject]
        public BackPanelViewPointerDownSignal BackPanelViewPointerDownSignal { get; set; }

        [Inject]
        public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Each listener is attached to this view in OnRegister and detached in OnRemove, so a
        /// subclass must return a non-null view by the time OnRegister runs.
        /// </summary>
        protected abstract IGameCameraView MediatedGameCameraView { get; }

        /// <summary>
        /// A drag is recorded only if the pointer goes down while the state is Idle, and it stays
        /// recorded until pointer-up or a forced lock clears it.
        /// </summary>
        private bool _isBackPanelDragging = false;
        /// <summary>
        /// This flag is read only by the guards of the two interaction handlers; whether the user
        /// can move the camera depends on the state and the drag flag, not on this flag.
        /// </summary>
        private bool _userInteractionEnabled = true;
        /// <summary>
        /// The state starts Idle and changes only through ChangeState, so every change also stops
        /// any follow and re-syncs camera movement.
        /// </summary>
        private CameraStateType _currentState = CameraStateType.Idle;

        protected BaseGameCameraMediator()
        {}

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedGameCameraView.CameraFinishedMove.AddListener(OnCameraFinishedMove);
            MediatedGameCameraView.CameraFinishedMoveToDefaultPosition.AddListener(OnCameraDefaulted);
            MediatedGameCameraView.CameraFinishedFollowing.AddListener(OnCameraFinishedFollowing);
            MediatedGameCameraView.CameraFinishedZoomOut.AddListener(OnCameraZoomedOut);

            BackPanelViewPointerDownSignal.AddListener(BackPanelDragStart);
            BackPanelViewPointerUpSignal.AddListener(BackPanelStartDragEnd);
            UnJailPlayerToHomeSignal.AddListener(JailCameraLockEnd);

            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);

            GameCameraService.InitializeCamera.AddListener(InitializeCamera);
            GameCameraService.MoveCameraToPosition.AddListener(MoveCameraToPosition);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.AddListener(ResetCameraAnimated);
            GameCameraService.ResetCameraToDefaultPositionImmediate.AddListener(ResetCameraImmediate);
            GameCameraService.StartCameraFollow.AddListener(OnStartCameraFollow);
            GameCameraService.StopCameraFollow.AddListener(OnStopCameraFollow);
            GameCameraService.SetUserInteractionEnabled.AddListener(OnSetUserInteractionEnabled);
            GameCameraService.ForceInteractionDisabled.AddListener(OnForceInteractionDisabled);
            GameCameraService.AnimateCameraFOV.AddListener(OnAnimateCameraFOV);            
            GameCameraService.PanCameraToPosition.AddListener(OnPanCameraTo);
            GameCameraService.ZoomOutCamera.AddListener(OnZoomOutCamera);
            GameCameraService.SetCameraDefault.AddListener(SetCameraDefault);
            GameCameraService.SetCurrentPositionAsDefault.AddListener(SetCurrentPositionAsDefault);
            GameCameraService.ResetCameraDefault.AddListener(ResetCameraToDefault);

            // With no drag in progress, this first sync calls DisableCameraMovement, so user
            // movement starts off.
            SyncCameraState();
        }

        public override void OnRemove()
        {
            MediatedGameCameraView.CameraFinishedMove.RemoveListener(OnCameraFinishedMove);
            MediatedGameCameraView.CameraFinishedMoveToDefaultPosition.RemoveListener(OnCameraDefaulted);
            MediatedGameCameraView.CameraFinishedFollowing.RemoveListener(OnCameraFinishedFollowing);
            MediatedGameCameraView.CameraFinishedZoomOut.RemoveListener(OnCameraZoomedOut);

            BackPanelViewPointerDownSignal.RemoveListener(BackPanelDragStart);
            BackPanelViewPointerUpSignal.RemoveListener(BackPanelStartDragEnd);
            UnJailPlayerToHomeSignal.RemoveListener(JailCameraLockEnd);

            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);

            GameCameraService.InitializeCamera.RemoveListener(InitializeCamera);
            GameCameraService.MoveCameraToPosition.RemoveListener(MoveCameraToPosition);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.RemoveListener(ResetCameraAnimated);
            GameCameraService.ResetCameraToDefaultPositionImmediate.RemoveListener(ResetCameraImmediate);
            GameCameraService.StartCameraFollow.RemoveListener(OnStartCameraFollow);
            GameCameraService.StopCameraFollow.RemoveListener(OnStopCameraFollow);
            GameCameraService.SetUserInteractionEnabled.RemoveListener(OnSetUserInteractionEnabled);
            GameCameraService.ForceInteractionDisabled.RemoveListener(OnForceInteractionDisabled);
            GameCameraService.AnimateCameraFOV.RemoveListener(OnAnimateCameraFOV);
            GameCameraService.PanCameraToPosition.RemoveListener(OnPanCameraTo);
            GameCameraService.ZoomOutCamera.RemoveListener(OnZoomOutCamera);
            GameCameraService.SetCameraDefault.RemoveListener(SetCameraDefault);
            GameCameraService.SetCurrentPositionAsDefault.RemoveListener(SetCurrentPositionAsDefault);
            GameCameraService.ResetCameraDefault.RemoveListener(ResetCameraToDefault);

            // Each AddListener in OnRegister has a matching RemoveListener here, so a new
            // subscription must be added in both places.
            base.OnRemove();
        }

        private void InitializeCamera()
        {
            // The board world position is the centre and the path tile count sets the size;
            // OnBoardDataLoaded later resizes the view from the loaded board's tile count.
            UnityEngine.Vector3 currentBoardCenter = BoardModel.BoardWorldPosition;
            MediatedGameCameraView.Initialize(currentBoardCenter, BoardModel.PathTileCount);
        }

        private void OnBoardDataLoaded(Board.Data.BoardData currentBoard, bool isReload)
        {
            MediatedGameCameraView.UpdateBoardSize(currentBoard.Tiles.Count);
        }

        private void OnStartCameraFollow(UnityEngine.Transform target)
        {
            // Following starts only from Idle; during a move, a reset or a lock the request is
            // dropped with a warning, not queued.
            if (_currentState != CameraStateType.Idle)
            {
                BKLoggingService.Log($"Unable to follow target while camera is {_currentState}", LogLevelType.Warn);
                return;
            }

            MediatedGameCameraView.StartFollowTarget(target);
        }

        private void OnStopCameraFollow()
        {
            // Asking to stop when nothing is followed does nothing; otherwise the view's soft stop
            // is used, not the StopFollowingTarget call that HardStopCameraFollow makes.
            if (MediatedGameCameraView.IsFollowing == false)
            {
                return;
            }

            MediatedGameCameraView.SoftStopFollowingTarget();
        }

        private void OnPanCameraTo(UnityEngine.Vector3 position)
        {
            // Panning uses the same Idle guard but does not change the state, so the camera stays
            // Idle while it pans.
            if (_currentState != CameraStateType.Idle)
            {
                BKLoggingService.Log($"Unable to follow target while camera is {_currentState}", LogLevelType.Warn);
                return;
            }

            MediatedGameCameraView.PanCameraTo(position);
        }

        private void OnZoomOutCamera()
        {
            // The state is not changed here; the view's zoom-out callback, OnCameraZoomedOut,
            // later sets it to Idle.
            MediatedGameCameraView.ZoomOutCamera();
        }

        //prevents all movement but does not prevent the program from moving the camera.
        //ex could be used during combat, to prevent movement but still show combat animation.
        private void OnForceInteractionDisabled()
        {
            // A repeat call while already disabled and locked returns early. Otherwise any drag is
            // ended first so the sync sees no drag, and the state is locked from any state,
            // including Transitioning.
            if (_userInteractionEnabled == false && _currentState == CameraStateType.LockedToPosition)
            {
                return;
            }

            BackPanelStartDragEnd();
            ChangeState(CameraStateType.LockedToPosition);
            _userInteractionEnabled = false;
        }

        private void OnSetUserInteractionEnabled(bool isEnabled)
        {
            // Returns early when the flag already matches and either enabling is asked, or
            // disabling is asked while not Idle. For example, enable with the flag true returns
            // even if a finished move left the state LockedToPosition. Disable with the flag false
            // but the state Idle falls through and locks again.
            if (isEnabled == _userInteractionEnabled && (isEnabled || _currentState != CameraStateType.Idle))
            {
                return;
            }

            if (isEnabled == true)
            {
                // Enabling forces Idle from any state, even in the middle of a Transitioning move.
                ChangeState(CameraStateType.Idle);
                _userInteractionEnabled = isEnabled;
            }
            else
            {
                // Disabling works only from Idle; while Transitioning or locked the request is
                // ignored and the flag keeps its old value.
                if (_currentState == CameraStateType.Idle)
                {
                    ChangeState(CameraStateType.LockedToPosition);
                    _userInteractionEnabled = isEnabled;
                }
                else
                {
                    //Cant do it
                    return;
                }
            }
        }

        //hard stop follow, does not make sense as a state.
        //viewist will decide to resume later
        private void HardStopCameraFollow(bool fromUserInput)
        {
            // fromUserInput is true only when SyncCameraState starts a user drag; ChangeState
            // passes false.
            MediatedGameCameraView.StopFollowingTarget(fromUserInput);
        }

        private void OnCameraDefaulted()
        {
            // Idle is set before ResetCameraToDefaultFinished and the CameraReset event are sent,
            // so their listeners can ask for a follow or pan at once.
            ChangeState(CameraStateType.Idle);
            GameCameraService.ResetCameraToDefaultFinished.Dispatch();
            BKEventService.PublishEvent(BKEventType.CameraReset);
        }

        private void OnCameraFinishedMove(bool releaseCamera)
        {
            // releaseCamera decides whether control returns (Idle) or the camera stays
            // LockedToPosition until enabling, SetCurrentPositionAsDefault or another completion
            // callback sets Idle.
            ChangeState(releaseCamera ? CameraStateType.Idle : CameraStateType.LockedToPosition);
            GameCameraService.MoveCameraFinished.Dispatch();
        }

        private void OnCameraFinishedFollowing()
        {
            ChangeState(CameraStateType.Idle);
            GameCameraService.CameraFollowingStopped.Dispatch();
        }

        private void OnCameraZoomedOut()
        {
            ChangeState(CameraStateType.Idle);
        }

        private void MoveCameraToPosition(Data.MoveCameraData moveCameraData)
        {
            // A snap skips ChangeState, so the current state and any follow are kept; an animated
            // move enters Transitioning until OnCameraFinishedMove.
            if (moveCameraData.Immediate == true)
            {
                MediatedGameCameraView.SnapCameraToPosition(moveCameraData);
                return;
            }

            ChangeState(CameraStateType.Transitioning);
            MediatedGameCameraView.StartMoveCameraToPositionAndRotation(moveCameraData);
        }

        private void ResetCameraAnimated()
        {
            // Entering Transitioning stops any follow and disables user movement until the view
            // reports the default pose through OnCameraDefaulted.
            ChangeState(CameraStateType.Transitioning);
            MediatedGameCameraView.StartMoveCameraToDefaultPositionAndFOV();

        }

        private void ResetCameraImmediate()
        {
            // An immediate reset leaves the state as it is and does not send
            // ResetCameraToDefaultFinished.
            MediatedGameCameraView.SnapToDefaultPosition();
        }

        private void BackPanelDragStart()
        {
            // A repeated pointer-down during a recorded drag is ignored.
            if (_isBackPanelDragging == true)
            {
                return;
            }

            if (_currentState != CameraStateType.Idle)
            {
                BKLoggingService.Log($"Unable to drag camera while camera is {_currentState}", LogLevelType.Warn);
                return;
            }

            _isBackPanelDragging = true;
            // With the state Idle and the drag recorded, the sync hard-stops any follow as user
            // input and enables movement.
            SyncCameraState();
        }

        private void BackPanelStartDragEnd()
        {
            // A pointer-up with no recorded drag does nothing; OnForceInteractionDisabled also
            // calls this method to cancel a drag.
            if (_isBackPanelDragging == false)
            {
                return;
            }

            _isBackPanelDragging = false;
            SyncCameraState();
        }

        private void JailCameraLockEnd(Board.Data.BoardData boardData, System.Collections.Generic.List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            // Leaving jail always starts an animated reset to the default pose; the board and
            // upgrade arguments are not used.
            ResetCameraAnimated();
        }

        private void ChangeState(CameraStateType targetState)
        {
            // Setting the same state again skips the follow stop and the sync.
            if (_currentState == targetState)
            {
                return;
            }

            // Any non-Idle state stops a follow; going back to Idle does not restart it.
            if (targetState != CameraStateType.Idle)
            {
                HardStopCameraFollow(false);
            }

            _currentState = targetState;
            SyncCameraState();
        }

        private void SyncCameraState()
        {
            // Movement is enabled only when both conditions hold. A drag that is still recorded
            // when the state leaves Idle disables movement, and movement is enabled again once the
            // state returns to Idle before pointer-up.
            if (_isBackPanelDragging == true && _currentState == CameraStateType.Idle)
            {
                HardStopCameraFollow(true);
                MediatedGameCameraView.EnableCameraMovement();
            }
            else
            {
                MediatedGameCameraView.DisableCameraMovement();
            }
        }

        private void OnAnimateCameraFOV(float newFieldOfView, float? duration)
        {
            // A field of view of zero or less is logged and ignored; a null duration is passed on
            // to the view unchanged.
            if (newFieldOfView <= 0)
            {
                BKLoggingService.Log("Animating to bad FOV " + newFieldOfView, LogLevelType.Log);
                return;
            }

            MediatedGameCameraView.StartAnimatingFOV(newFieldOfView, duration);
        }

        private void SetCameraDefault(Data.CameraDefaultData defaultData)
        {
            MediatedGameCameraView.ChangeCameraDefault(defaultData);
        }

        private void SetCurrentPositionAsDefault()
        {
            // The view first takes its current pose as the default, and then the state is released
            // to Idle.
            MediatedGameCameraView.SetCurrentPositionAsDefault();
            ChangeState(CameraStateType.Idle);
        }

        private void ResetCameraToDefault()
        {
            // The view's default is reset, but the state here is not changed.
            MediatedGameCameraView.ResetCameraDefault();
        }
    }
}
