/*
 * Registry of building tiles: register, remove one by byte id behind a promise, or hide and show
 * all.
 */
using RSG;

namespace BoardKings.Board
{
    public interface IBuildingTileController
    {
        void Reset();

        void RegisterBuilding(IBuildingTile building);

        IPromise RemoveBuildingInTransition(byte buildingId);

        void HideAllTiles();
        IPromise ShowAllTiles();
    }
}
