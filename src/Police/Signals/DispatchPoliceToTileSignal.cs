/*
 * Carries a tile index and cop type for a single police dispatch.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class DispatchPoliceToTileSignal: Signal<DispatchPoliceToTileSignalContext>
    {
    }
}
