/*
 * Configurable settings for asset-bundle building loading: base URL and folder names that the
 * loaders join with the platform into a bundle URL, regular and dependency mapping lists of the
 * record types those loaders register, plus editor mock and cached-mapping switches.
 */
using System.Collections.Generic;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BuildingLoaderAssetBundleConfiguration : IConfigurable
    {
        public bool EnableLoadingFromAssetBundles { get; set; }
        
        public bool UseMockInEditor { get; set; }

        public int MinMockDelaySeconds { get; set; }
        public int MaxMockDelaySeconds { get; set; }
        
        public bool UseCachedMappingJson { get; set; }
        
        public string AssetBundleBaseUrl { get; set; }
        public string RegularBuildingsFolderName { get; set; }
        public string DependencyBuildingsFolderName { get; set; }
        
        public List<RegularBuildingRecord> RegularBuildingAssetBundleMappings { get; set; }
        public List<DependencyBuildingRecord> DependencyBuildingAssetBundleMappings { get; set; }
    }
}
