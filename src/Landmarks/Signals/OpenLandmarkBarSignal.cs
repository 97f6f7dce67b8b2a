/*
 * Declares a Strange signal that dispatches landmark bar trigger data.
 */
using BoardKings.Landmarks.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class OpenLandmarkBarSignal : Signal<LandmarkBarTriggerData>
    {
    }
}
