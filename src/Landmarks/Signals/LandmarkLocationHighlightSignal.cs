/*
 * Declares a Strange signal that dispatches a flag together with building tile data.
 */
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.Landmarks.Signals
{
    public class LandmarkLocationHighlightSignal : Signal<bool, BuildingTileData>
    {
    }
}
