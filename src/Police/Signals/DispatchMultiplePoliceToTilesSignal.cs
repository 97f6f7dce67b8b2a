/*
 * Carries path tile indices; PoliceManagerMediator sends a regular cop to each, half a second
 * apart.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class DispatchMultiplePoliceToTilesSignal : Signal<List<byte>>
    {
    }
}
