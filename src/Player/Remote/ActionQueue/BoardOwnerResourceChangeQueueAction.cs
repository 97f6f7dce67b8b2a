/*
 * Queue action that adds a stored resource delta to the current board owner by dispatching
 * ModifyCurrentBoardOwnerResourcesSignal once, on execute or on final state.
 */
using BoardKings.Economy;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class BoardOwnerResourceChangeQueueAction : BasicImmediateQueueAction
    {
        private readonly BKResource _resourceDelta;

        public BoardOwnerResourceChangeQueueAction(IQueuedActionService queuedActionService, BKResource resourceDelta) : base(queuedActionService)
        {
            _resourceDelta = resourceDelta;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            QueuedActionService.ModifyCurrentBoardOwnerResourcesSignal.Dispatch(_resourceDelta);
        }
    }
}
