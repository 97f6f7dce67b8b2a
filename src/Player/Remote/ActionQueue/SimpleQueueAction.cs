/*
 * Wraps a plain delegate as a queue action that runs once, through either OnExecute or
 * ApplyFinalState. Null is rejected up front, so ExecuteOnce calls the delegate without checking.
 */
using System;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class SimpleQueueAction : BasicImmediateQueueAction
    {
        private readonly Action _action;

        public SimpleQueueAction(Action toExecute) : base(null)
        {
            if (toExecute == null) throw new NotSupportedException("Cannot queue a null action.");

            _action = toExecute;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            _action();
        }
    }
}
