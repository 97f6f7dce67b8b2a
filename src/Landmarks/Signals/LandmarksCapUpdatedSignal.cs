/*
 * Declares a Strange signal that dispatches an object holding an optional byte landmark cap and an
 * optional next cap score.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarksCapUpdatedSignal : Signal<LandmarksCapUpdateData>
    {
    }

    public class LandmarksCapUpdateData
    {
        public byte? LandmarksCap { get; set; }
        public int? NextLandmarksCapScore { get; set; }
    }
}
