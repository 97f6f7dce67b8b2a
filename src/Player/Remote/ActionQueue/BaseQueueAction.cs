/*
 * Base for remote-player queue actions, with empty default hooks. Subclasses override only the
 * stages they need. IsExecuting reports false unless a subclass tracks its own running state.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public abstract class BaseQueueAction : IQueueAction
    {
        /// <summary>
        /// May be null: AttackPiggyQueueAction and SimpleQueueAction pass null, so those subclasses
        /// must not touch it.
        /// </summary>
        protected readonly IQueuedActionService QueuedActionService;

        protected BaseQueueAction(IQueuedActionService queuedActionService)
        {
            QueuedActionService = queuedActionService;
        }

        public virtual bool IsExecuting
        {
            get { return false; }
        }

        public virtual void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
        }

        public virtual void OnExecute(RemotePlayerView remotePlayerView)
        {
        }

        public virtual void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
        }

        public virtual void Update(RemotePlayerView remotePlayerView, float elapsedExecutionTime)
        {
        }
    }
}
