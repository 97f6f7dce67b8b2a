/*
 * Base for post-login sequence items: subclasses implement Run and call NotifyDone, which raises
 * Done through SafeInvoke.
 */
using System;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.StartupSequence.Commands
{
    public abstract class BasePostLoginSequenceItemCommand : Command, BoardKings.Game.StartupSequence.IPostLoginSequenceItem
    {
        public event Action Done;
        
        public abstract void Run();

        protected void NotifyDone()
        {
            Done.SafeInvoke();
        }
    }
}
