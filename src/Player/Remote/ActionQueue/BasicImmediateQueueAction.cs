/*
 * Makes an action's work run at most once, whether the work is reached through OnExecute or
 * ApplyFinalState. Both overrides are sealed and go through a shared processed flag.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public abstract class BasicImmediateQueueAction : BaseQueueAction
    {
        private bool _processed;

        protected BasicImmediateQueueAction(IQueuedActionService queuedActionService) : base(queuedActionService) {}

        protected abstract void ExecuteOnce(RemotePlayerView remotePlayerView);

        public sealed override void OnExecute(RemotePlayerView remotePlayerView)
        {
            InternalProcessOnce(remotePlayerView);
        }

        public sealed override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            InternalProcessOnce(remotePlayerView);
        }

        private void InternalProcessOnce(RemotePlayerView remotePlayerView)
        {
            // If OnExecute already ran, a later ApplyFinalState returns here. The flag is set only
            // after ExecuteOnce completes, so if ExecuteOnce throws, the next call retries it.
            if (_processed) return;

            ExecuteOnce(remotePlayerView);

            _processed = true;
        }
    }
}
