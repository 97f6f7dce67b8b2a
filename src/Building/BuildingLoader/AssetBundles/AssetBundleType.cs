/*
 * Separates asset bundles of regular buildings from those of dependency buildings.
 */
namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public enum AssetBundleType
    {
        RegularBuildings,
        DependencyBuildings
    }
}
