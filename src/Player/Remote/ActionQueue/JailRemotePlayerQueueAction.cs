/*
 * Queue action that jails a remote player on the tile of its last move step. Entering the queue
 * places a regular cop on that tile and refreshes the police cars. Executing starts the jail
 * display and, on the player's own board, shows a minus-one cops indicator at the tile. Applying
 * the final state removes the cop, shows the jail with the true flag, and clears the running
 * state. IsExecuting stays true from OnExecute until the ShowJail callback fires or
 * ApplyFinalState runs.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Path.Data;
using BoardKings.Police;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class JailRemotePlayerQueueAction : BaseQueueAction
    {
        /// <summary>
        /// Passed as the Scale of the cops indicator shown on the player's own board.
        /// </summary>
        private const float POLICE_LANDING_INDICATOR_SCALE = 2;

        private readonly PlayerStepMoveData _lastStepData;
        private bool _isExecuting;

        public JailRemotePlayerQueueAction(IQueuedActionService queuedActionService, PlayerStepMoveData lastStepData) : base(queuedActionService)
        {
            _lastStepData = lastStepData;
        }

        public override bool IsExecuting
        {
            get { return _isExecuting; }
        }

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
            base.OnEnterQueue(remotePlayerView);

            // Setting the cop up on entry means the tile already carries a cop before the jail
            // display starts.
            EnsurePoliceCarOnTile(_lastStepData.PathTileIndex);
        }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            _isExecuting = true;

            // The callback clears IsExecuting once ShowJail reports completion.
            remotePlayerView.ShowJail(false, MarkExeutionComplete);

            // The cops indicator appears only when the board being viewed is the player's own.
            if (QueuedActionService.BoardModel.IsOwnBoard)
            {
                var indicationContext = new ResourceIndicationContext()
                                        {
                                            ResourceType = ResourceType.Cops,
                                            ResourceAmount = -1,
                                            WorldPosition = _lastStepData.Tile.Position,
                                            Scale = POLICE_LANDING_INDICATOR_SCALE
                                        };

                QueuedActionService.ResourcesIndicationService.IndicateResources(indicationContext);
            }
        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            // Undoes EnsurePoliceCarOnTile for the same tile index taken from the last step.
            RemovePoliceCarFromTile(_lastStepData.PathTileIndex);

            remotePlayerView.ShowJail(true, null);

            _isExecuting = false;
        }

        private void RemovePoliceCarFromTile(int tileIndex)
        {
            QueuedActionService.BoardModel.PathTiles[tileIndex].PathTile.HasCop = false;
            // CopType is cleared together with HasCop so the tile keeps no leftover cop type.
            QueuedActionService.BoardModel.PathTiles[tileIndex].PathTile.CopType = null;
            // Dispatched after both model changes so listeners see the final tile state.
            QueuedActionService.RefreshPoliceCarsSignal.Dispatch();
        }

        private void EnsurePoliceCarOnTile(int tileIndex)
        {
            PathTileData pathTile = QueuedActionService.BoardModel.PathTiles[tileIndex].PathTile;
            pathTile.HasCop = true;
            pathTile.CopType = CopType.RegularCop;

            QueuedActionService.RefreshPoliceCarsSignal.Dispatch();
        }

        private void MarkExeutionComplete()
        {
            _isExecuting = false;
        }
    }
}
