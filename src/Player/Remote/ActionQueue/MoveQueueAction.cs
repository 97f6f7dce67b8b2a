/*
 * Moves a remote player along its path tiles, or places it straight on the final tile when the
 * action queue is backed up. OnExecute reads the queue size. At six or more pending actions it
 * snaps. Otherwise it marks itself executing and starts tile movement, with a callback that clears
 * the flag. ApplyFinalState always snaps, so finishing the action early still leaves the player on
 * its last step's tile.
 */
using BoardKings.RemoteEventService.Messages.Data;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class MoveQueueAction : BaseQueueAction
    {
        private const int SPEED_UP_MIN_QUEUE_SIZE_THRESHOLD = 10;
        private const int SNAP_MIN_QUEUE_SIZE_THRESHOLD = 6;

        private const float REGULAR_MOVE_SPEED = 1f;
        private const float SPEED_UP_MOVE_SPEED = 0.5f;

        private readonly RealTimeLandingActionType _landingActionType;
        private readonly TileMovementContext _movementContext;
        private bool _isExecuting;

        public MoveQueueAction(IQueuedActionService queuedActionService, TileMovementContext movementContext) : base(queuedActionService)
        {
            _movementContext = movementContext;
        }

        public override bool IsExecuting
        {
            get { return _isExecuting; }
        }

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
        }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            // A queue size of 7 snaps at once. A size of 3 animates at REGULAR_MOVE_SPEED of 1.
            bool shouldBeSnapped = (remotePlayerView.ActionQueueSize >= SNAP_MIN_QUEUE_SIZE_THRESHOLD);
            bool shouldSpeedUp = (!shouldBeSnapped && remotePlayerView.ActionQueueSize >= SPEED_UP_MIN_QUEUE_SIZE_THRESHOLD);

            if (shouldBeSnapped)
            {
                Snap(remotePlayerView);
                return;
            }

            // The flag is set before the move starts, so a completion callback that fires
            // synchronously still leaves the flag cleared.
            MarkExecutionStarted();

            float moveSpeed = shouldSpeedUp ? SPEED_UP_MOVE_SPEED : REGULAR_MOVE_SPEED;
            remotePlayerView.MovePlayerByTiles(_movementContext, moveSpeed, MarkExecutionFinished);
        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            Snap(remotePlayerView);
        }

        private void MarkExecutionStarted()
        {
            _isExecuting = true;
        }

        private void MarkExecutionFinished()
        {
            _isExecuting = false;
        }

        private void Snap(RemotePlayerView remotePlayerView)
        {
            PlayerMoveData playerMoveData = _movementContext.PlayerMoveData;
            // Requires at least one step, since the last element is read directly.
            PlayerStepMoveData lastStep = playerMoveData.Steps[playerMoveData.Steps.Count - 1];

            // Places the view on the last step's tile using the board's path tile and the shared
            // tile stack manager.
            remotePlayerView.SetupPositionOnTile(lastStep.PathTileIndex,
                _movementContext.BoardModel.GetPathTile(lastStep.PathTileIndex),
                QueuedActionService.PathTileStackManager);

            // Clears IsExecuting even when the snap cuts short a running animation.
            MarkExecutionFinished();
        }
    }
}
