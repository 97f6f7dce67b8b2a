/*
 * Queue action that plays the hide-jail animation for a remote player. IsExecuting is cleared by
 * the animation's callback or, if that callback never arrives, by Update once the elapsed time
 * passes ANIMATION_TIMEOUT. ApplyFinalState hides the jail instantly.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public class UnjailRemotePlayerQueueAction : BaseQueueAction
    {
        private const float ANIMATION_TIMEOUT = 2f;

        private bool _isExecuting;

        public UnjailRemotePlayerQueueAction(IQueuedActionService queuedActionService) : base(queuedActionService)
        {
        }

        public override bool IsExecuting
        {
            get { return _isExecuting; }
        }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            _isExecuting = true;
            remotePlayerView.HideJail(OnAnimationEnd);
        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            remotePlayerView.HideJailInstant();
        }

        public override void Update(RemotePlayerView remotePlayerView, float elapsedExecutionTime)
        {
            base.Update(remotePlayerView, elapsedExecutionTime);

            // With a timeout of 2, an Update with elapsed time 2.1 ends execution even without the
            // callback. An elapsed time of exactly 2 does not.
            if (elapsedExecutionTime > ANIMATION_TIMEOUT)
            {
                OnAnimationEnd();
            }
        }

        private void OnAnimationEnd()
        {
            _isExecuting = false;
        }
    }
}
