namespace BoardKings.Game.StartupSequence.Signals
{
    /// <summary>
    /// A signal dispatched at the end of the startup sequence, asking the system to retrieve all friends pictures.
    /// </summary>
    public class CacheFriendsPicturesSignal : strange.extensions.signal.impl.Signal
    {
    }
}
