/*
 * Asset-bundle loader limited to dependency buildings, built from dependency mapping records with
 * the same 30-second default timeout as the base.
 */
using System.Collections.Generic;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class AssetBundleDependencyBuildingLoader : AssetBundleBaseBuildingLoader
    {
        public AssetBundleDependencyBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, IJellyLogger logger, float downloadTimeout = 30) : base(dlcManager, baseUrl, assetBundleFolderName, availableBundleRecords, logger, downloadTimeout)
        {
        }

        /// <summary>
        /// Types BuildingUtils.IsDependency rejects are Never before any cache or mapping lookup,
        /// which makes PreloadBuilding reject them; LoadBuilding does not consult this check.
        /// </summary>
        public override BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            if(!BuildingUtils.IsDependency(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
                        
            return base.GetBuildingAvailability(buildingData);
        }
    }
}
