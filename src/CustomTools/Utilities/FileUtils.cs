/*
 * Builds Unity asset paths under the Assets folder and adds prefab, material and model extensions
 * to names.
 */
namespace BoardKings.CustomTools.Utilities
{
	public static class FileUtils
	{
		private const string FULL_PATH_FORMAT = "Assets/{0}";
		private const string LOAD_ERROR_FORMAT = "Asset {0} does not exist";

		private const string PATH_DELIMITER = "/";
		private const string PREFAB_FILE_FORMAT = "{0}.prefab";
		private const string MATERIAL_FILE_FORMAT = "{0}.mat";
		private const string MODEL_FILE_FORMAT = "{0}.fbx";

		public static string GetAssetsFullFilePath(string sourceFolder, string fullFileName)
		{
			return GetAssetsFullFolderPath(sourceFolder) + fullFileName;
		}

		/// <summary>
		/// Null or empty input gives Assets/, and a slash is appended only when missing, so Art and
		/// Art/ both give Assets/Art/.
		/// </summary>
		public static string GetAssetsFullFolderPath(string relativePath)
		{
			string fullPath = string.Format(FULL_PATH_FORMAT, relativePath);

			if (!fullPath.EndsWith(PATH_DELIMITER))
			{
				return fullPath + PATH_DELIMITER;
			}

			return fullPath;
		}

		public static string GetModelFilename(string modelName)
		{
			return string.Format(MODEL_FILE_FORMAT, modelName);
		}

		public static string GetMaterialFilename(string materialName)
		{
			return string.Format(MATERIAL_FILE_FORMAT, materialName);
		}

		public static string GetPrefabFilename(string prefabName)
		{
			return string.Format(PREFAB_FILE_FORMAT, prefabName);
		}

		/// <summary>
		/// E.g. Tree under Art/Models gives Assets/Art/Models/Tree.prefab.
		/// </summary>
		public static string GetPrefabFilePath(string prefabName, string relativeParentDirectory)
		{
			string prefabFilename = GetPrefabFilename(prefabName);

			return GetAssetsFullFilePath(relativeParentDirectory, prefabFilename);
		}
	}
}
