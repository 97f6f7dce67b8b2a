/*
 * Declares a Strange signal that is dispatched with no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarkExitPlaceDisplaceModeSignal : Signal
    {
    }
}
