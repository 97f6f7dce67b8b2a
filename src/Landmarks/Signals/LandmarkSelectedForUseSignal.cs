/*
 * Declares a Strange signal whose dispatch carries a single integer.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarkSelectedForUseSignal : Signal<int>
    {
    }
}
