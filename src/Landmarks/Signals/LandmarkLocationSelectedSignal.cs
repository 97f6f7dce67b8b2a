/*
 * Declares a Strange signal that dispatches a landmark action type together with building tile
 * data.
 */
using BoardKings.Building;
using BoardKings.Landmarks.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarkLocationSelectedSignal : Signal<LandmarkActionType, BuildingTileData>
    {
    }
}
