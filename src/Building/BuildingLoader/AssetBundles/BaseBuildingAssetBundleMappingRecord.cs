/*
 * Serializable mapping from building id and level to a versioned bundle; subclasses format the
 * bundle name from these fields.
 */
using System;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    [Serializable]
    public abstract class BaseBuildingAssetBundleMappingRecord
    {
        public int BuildingId;
        public int GridCellCount;
        public int Level;
        public int AssetBundleVersion;

        public abstract string GetAssetBundleName();
    }
}
