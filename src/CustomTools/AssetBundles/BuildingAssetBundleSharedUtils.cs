/*
 * Builds resource paths for building asset bundles by joining fixed roots and a building name with
 * Path.Combine.
 */
using System.IO;

namespace BoardKings.CustomTools.AssetBundles
{
	public static class BuildingAssetBundleSharedUtils
	{
		public const string ASSET_BUNDLE_BUILDING_PREFAB_ASSET_NAME = "Building";

		private const string ASSETS_PATH_PREFIX = "Assets";
		private const string BUILDING_PREFABS_RESOURCE_ROOT_DIRECTORY = "Editor/Buildings/Regular/";
		private const string DEPENDENCY_PREFABS_RESOURCE_ROOT_DIRECTORY = "Editor/Buildings/Dependency/";

		private const string ASSET_BUNDLE_MAPPING_RECORDS_RESOURCE_NAME = "building_asset_bundle_mapping_records";
		private const string ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_RESOURCE_NAME = "dependency_asset_bundle_mapping_records";

		private const string ASSET_BUNDLE_MAPPING_RECORDS_JSON_FILENAME = "building_asset_bundle_mapping_records.json";
		private const string ASSET_BUNDLE_DEPENDENCY_MAPPING_RECORDS_JSON_FILENAME = "dependency_asset_bundle_mapping_records.json";

		/// <summary>
		/// E.g. Castle gives Editor/Buildings/Regular/Castle; the root already ends in a slash, so
		/// no separator is added.
		/// </summary>
		public static string GetAssetBundleRegularBuildingResourceDirectoryPath(string buildingName)
		{
			return System.IO.Path.Combine(BUILDING_PREFABS_RESOURCE_ROOT_DIRECTORY, buildingName);
		}

		public static string GetAssetBundleDependencyBuildingResourceDirectoryPath(string buildingName)
		{
			return System.IO.Path.Combine(DEPENDENCY_PREFABS_RESOURCE_ROOT_DIRECTORY, buildingName);
		}

		/// <summary>
		/// Joins the name with the fixed asset name Building using the platform's directory
		/// separator, e.g. Castle/Building where that separator is a slash.
		/// </summary>
		public static string GetAssetBundleBuildingResourceName(string buildingName)
		{
			return System.IO.Path.Combine(buildingName, ASSET_BUNDLE_BUILDING_PREFAB_ASSET_NAME);
		}
	}
}
