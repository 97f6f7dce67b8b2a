/*
 * Editor loader for house buildings: types BuildingUtils.IsHouse rejects are reported Never, so
 * both preloading and loading reject them, while houses go through the base registered-key check.
 */
using MideRel.Logs;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class EditorAssetBundleRegularBuildingLoader : EditorAssetBundleBaseBuildingLoader
    {
        public EditorAssetBundleRegularBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings) : base(assetBundleMappings)
        { }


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
