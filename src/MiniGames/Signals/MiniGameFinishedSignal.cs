using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.Signals
{
    /// <summary>
    /// Parameterless Signal subclass, injectable as its own distinct type.
    /// </summary>
    public class MiniGameFinishedSignal : Signal { }
}
