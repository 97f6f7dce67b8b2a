/*
 * Declares a StrangeIoC signal type that carries a single DistrictType value.
 */
using BoardKings.Path.Data;
using strange.extensions.signal.impl;

namespace BoardKings.MissionPanel.Signals
{
    public class ShowDistrictAreaSignal : Signal<DistrictType> { }
}
