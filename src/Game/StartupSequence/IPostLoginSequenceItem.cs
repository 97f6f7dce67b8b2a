/*
 * One post-login step: Run starts it, and the Done event reports completion, which may come later.
 */
using System;

namespace BoardKings.Game.StartupSequence
{
    public interface IPostLoginSequenceItem
    {
        event Action Done;
        void Run();
    }
}
