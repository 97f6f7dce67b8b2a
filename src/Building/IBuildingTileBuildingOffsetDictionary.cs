/*
 * Keeps building offset data per byte building tile index, with update, clear and lookup, and
 * exposes a BuildingOffsetUpdated event carrying an index and its offset data.
 */
using System;

namespace BoardKings.Building
{
    public interface IBuildingTileBuildingOffsetDictionary
    {
        event Action<byte, BuildingOffsetData> BuildingOffsetUpdated;

        void UpdateBuildingOffset(byte buildingTileIndex, BuildingOffsetData buildingOffsetData);
        void ClearBuildingOffset(byte buildingTileIndex);
        BuildingOffsetData GetCurrentBuildingTileBuildingOffsetData(byte buildingTileIndex);
    }
}
