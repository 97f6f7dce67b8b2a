using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using RSG;
using System.Collections.Generic;

namespace BoardKings.Board
{
    /// <summary>
    /// Display-level control of path tile visuals and progression indicators.
    /// </summary>
    public interface ITilesDisplayer : IDisplayer
    {
        void ChangePathTilesVisualsVisibility(bool isVisible);

        /// <summary>
        /// The animation starts from fromTileIndex. tileResources is optional and defaults to null.
        /// </summary>
        IPromise AnimatePathTilesVisualsVisibility(bool isVisible,
            int fromTileIndex,
            List<BKResource> tileResources = null);

        void ChangeProgressionIndicatorsVisibility(bool isVisible);

        /// <summary>
        /// Shows the tiles' visuals with the given resources, walking the ring when animated; onEnd
        /// runs when they are all shown.
        /// </summary>
        void ShowBoardTiles(bool animate, List<BKResource> tileResources, System.Action onEnd = null);
    }
}
