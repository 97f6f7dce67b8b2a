/*
 * Names regular bundles with zero-padded id and level, e.g. id 3, 4 cells, level 2 gives
 * "W01_B03_T4_LV02".
 */
using System;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    [Serializable]
    public class RegularBuildingRecord : BaseBuildingAssetBundleMappingRecord
    {
        public override string GetAssetBundleName()
        {
            return string.Format("W01_B{0:00}_T{1}_LV{2:00}", BuildingId, GridCellCount, Level);
        }
    }
}
