/*
 * Editor loader for dependency buildings: types BuildingUtils.IsDependency rejects are reported
 * Never, so PreloadBuilding and LoadBuilding reject them, while others fall to the registered-key
 * check.
 */
using MideRel.Logs;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class EditorAssetBundleDependencyBuildingLoader : EditorAssetBundleBaseBuildingLoader
    {
        public EditorAssetBundleDependencyBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings) : base(assetBundleMappings)
        { }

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
