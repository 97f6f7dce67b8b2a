/*
 * Carries the path tile index a police car finished moving to.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class PoliceArrivedToTileSignal : Signal<int>
    {
    }
}
