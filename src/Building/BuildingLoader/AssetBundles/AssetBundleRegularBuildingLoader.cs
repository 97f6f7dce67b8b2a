/*
 * Asset-bundle loader limited to house buildings; download handling, key format and promise
 * settling all come from the base loader.
 */
using System.Collections.Generic;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class AssetBundleRegularBuildingLoader : AssetBundleBaseBuildingLoader
    {
        private const string REGULAR_BUILDING_ASSET_IDENTIFIER_TEMPLATE = "{0}-{1}-{2}";
        
        public AssetBundleRegularBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, IJellyLogger logger, float downloadTimeout = 30) : base(dlcManager, baseUrl, assetBundleFolderName, availableBundleRecords, logger, downloadTimeout)
        {
        }

        /// <summary>
        /// Types BuildingUtils.IsHouse rejects are Never before any cache or mapping lookup, so
        /// PreloadBuilding rejects them; LoadBuilding does not consult this check.
        /// </summary>
        public override BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            if(!BuildingUtils.IsHouse(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
                        
            return base.GetBuildingAvailability(buildingData);
        }
    }
}
