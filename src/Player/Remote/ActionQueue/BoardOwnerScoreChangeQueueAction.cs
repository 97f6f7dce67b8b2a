/*
 * Queue action that adds a stored score delta to the current board owner by dispatching
 * ModifyCurrentBoardOwnerScoreSignal once, on execute or on final state.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public class BoardOwnerScoreChangeQueueAction : BasicImmediateQueueAction
    {
        private readonly int _scoreDelta;

        public BoardOwnerScoreChangeQueueAction(IQueuedActionService queuedActionService, int scoreDelta) : base(queuedActionService)
        {
            _scoreDelta = scoreDelta;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            QueuedActionService.ModifyCurrentBoardOwnerScoreSignal.Dispatch(_scoreDelta);
        }
    }
}
