/*
 * Bundle package whose Building member the DLC system fills with the downloaded building object.
 */
using MideRel.DownloadableContent.Data;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BKBuildingAssetBundle : AbstractBundlePackage
    {
        [BundleMember("Building")]
        public GameObject BuildingGameObject { get; set; }
    }
}
