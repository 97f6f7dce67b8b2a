/*
 * Base for commands that span frames: Execute retains the command, then runs PreExecution, the
 * subclass coroutine and PostExecution on the shared helper object before releasing it.
 */
using System.Collections;
using MideRel.Utils;
using strange.extensions.command.impl;

namespace BoardKings.Utils.StrangeIoc
{
    /// <summary>
    /// Retains the command until execution ends
    /// </summary>
    public abstract class DelayedCommand : Command
    {
        public sealed override void Execute()
        {
            Retain();
            JellyMonoHelper.HelperGameObject.StartCoroutine(InternalDelayedExecution());
        }

        private IEnumerator InternalDelayedExecution()
        {
            PreExecution();
            // Yielding the nested coroutine waits for it to finish before PostExecution and
            // Release run.
            yield return JellyMonoHelper.HelperGameObject.StartCoroutine(DelayedExecution());
            PostExecution();
            Release();
        }

        protected abstract IEnumerator DelayedExecution();

        protected virtual void PostExecution()
        {
        }

        protected virtual void PreExecution()
        {
        }
    }
}
