/*
 * Keeps the latest building offset for each building tile index, keyed by byte, and raises
 * BuildingOffsetUpdated whenever an entry is set or removed. A removal is reported as an update
 * carrying null, and passing null to UpdateBuildingOffset is treated as a removal.
 */
using MideRel.Extensions;
using System;
using System.Collections.Generic;

namespace BoardKings.Building
{
    using Layouts.Definitions;
    using UnityEngine;

    public class BuildingTileBuildingOffsetDictionary : IBuildingTileBuildingOffsetDictionary
    {
        private readonly Dictionary<byte, BuildingOffsetData> _buildingOffsetByBuildingTileIndex = new Dictionary<byte, BuildingOffsetData>();
        
        public event Action<byte, BuildingOffsetData> BuildingOffsetUpdated;

        /// <summary>
        /// Clearing an index that has no entry does nothing and raises no event.
        /// </summary>
        public void ClearBuildingOffset(byte buildingTileIndex)
        {
            if (!_buildingOffsetByBuildingTileIndex.ContainsKey(buildingTileIndex))
            {
                return;
            }

            _buildingOffsetByBuildingTileIndex.Remove(buildingTileIndex);
            
            BuildingOffsetData buildingOffsetData = null;
            BuildingOffsetUpdated.SafeInvoke(buildingTileIndex, buildingOffsetData);
        }

        /// <summary>
        /// Setting an offset replaces any earlier one for that index and raises the event each
        /// time, even when the same object is passed again.
        /// </summary>
        public void UpdateBuildingOffset(byte buildingTileIndex, BuildingOffsetData buildingOffsetData)
        {
            if (buildingOffsetData == null)
            {
                ClearBuildingOffset(buildingTileIndex);
                return;
            }

            _buildingOffsetByBuildingTileIndex[buildingTileIndex] = buildingOffsetData;
            BuildingOffsetUpdated.SafeInvoke(buildingTileIndex, buildingOffsetData);
        }

        /// <summary>
        /// Returns null for an index with no stored offset.
        /// </summary>
        public BuildingOffsetData GetCurrentBuildingTileBuildingOffsetData(byte buildingTileIndex)
        {
            BuildingOffsetData buildingOffsetData;
            if (!_buildingOffsetByBuildingTileIndex.TryGetValue(buildingTileIndex, out buildingOffsetData))
            {
                return null;
            }

            return buildingOffsetData;
        }
    }
}
