/*
 * Pairs a plain context holding a building id, a landmark action type and a landmark id with a
 * Strange signal that dispatches that context.
 */
using BoardKings.Landmarks.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarkActionPerformedSignalContext
    {
        public int BuildingId;
        public LandmarkActionType ActionType;
        public int LandmarkId;
    }

    public class LandmarkActionPerformedSignal : Signal<LandmarkActionPerformedSignalContext>
    {
    }
}
