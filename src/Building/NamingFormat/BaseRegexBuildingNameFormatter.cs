/*
 * Turns building prefab filenames into a building id, tile count and level, using a regex that a
 * subclass supplies. Subclasses also provide the reverse formatting in GetName. The regex must
 * define the named groups buildingId, level and gridCellCount. When the match fails, the parse
 * returns false with default data.
 */
using System.Text.RegularExpressions;

namespace BoardKings.Building.NamingFormat
{
	public abstract class BaseRegexBuildingNameFormatter : IBuildingNameFormatter
	{
		protected readonly Regex BuildingNameRegex;

		public BaseRegexBuildingNameFormatter(Regex buildingNameRegex)
		{
			BuildingNameRegex = buildingNameRegex;
		}

		public abstract string GetName(BuildingPrefabData buildingPrefabData);

		public bool CanParse(string filename)
		{
			return BuildingNameRegex.IsMatch(filename);
		}

		public bool TryParseBuildingPrefabData(string filename, out BuildingPrefabData buildingPrefabData)
		{
			int buildingId;
			int gridCellCount;
			int level;
			bool parsed = TryParseBuildingStatsWithRegex(filename, BuildingNameRegex, out buildingId, out gridCellCount, out level);
			if (!parsed)
			{
				buildingPrefabData = default(BuildingPrefabData);
				return false;
			}
			buildingPrefabData = new BuildingPrefabData
			{
				BuildingId = buildingId,
				TileCount = gridCellCount,
				Level = level
			};
			return true;
		}

		private bool TryParseBuildingStatsWithRegex(string filename, Regex regex, out int buildingId, out int gridCellCount, out int level)
		{
			Match match = regex.Match(filename);
			if (!match.Success)
			{
				buildingId = -1;
				gridCellCount = -1;
				level = -1;
				return false;
			}
			// int.Parse throws rather than returning false if a group is empty or out of int
			// range. As an example, "W01_B07_T4_LV12" gives id 7, tiles 4 and level 12.
			buildingId = int.Parse(match.Groups["buildingId"].Value);
			level = int.Parse(match.Groups["level"].Value);
			gridCellCount = int.Parse(match.Groups["gridCellCount"].Value);
			return true;
		}
	}
}
