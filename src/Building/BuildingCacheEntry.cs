/*
 * Pairs a building prefab with its offset data for caching.
 */
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingCacheEntry
    {
        public GameObject BuildingPrefab;
        public BuildingOffsetData BuildingOffset;
    }
}
