namespace BoardKings.Game.StartupSequence.Signals
{
    /// <summary>
    /// A signal dispatched at the end of the startup sequence, after errors have been checked.
    /// </summary>
    public class StartupSequenceCompleteSignal : strange.extensions.signal.impl.Signal
    {
    }
}
