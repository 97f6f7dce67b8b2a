/*
 * Parameterless StrangeIoC signal; the class adds no members to its base.
 */
namespace BoardKings.Game.StartupSequence.Signals
{
    public class LoadedGameVisibleSignal : strange.extensions.signal.impl.Signal
    {
    }
}
