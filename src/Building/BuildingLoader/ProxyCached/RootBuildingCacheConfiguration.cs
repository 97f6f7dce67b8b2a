using MideRel.Configuration.Interfaces;

namespace BoardKings.Building.BuildingLoader.ProxyCached
{
    public class RootBuildingCacheConfiguration : IConfigurable
    {
        // Building caching i.e. to store already loaded building in memory, and not load them again if not needed
        // This will affect both instantiation speed & memory usage
        public bool RootBuildingCacheEnabled { get; set; }
        public int MaxRootBuildingCacheSize { get; set; }
    }
}
