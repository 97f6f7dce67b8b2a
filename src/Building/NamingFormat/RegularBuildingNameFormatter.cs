/*
 * Uses the same scheme as the dependency formatter, with a B marker. The regex is anchored only at
 * the start, so names with trailing suffixes still parse.
 */
using System.Text.RegularExpressions;

namespace BoardKings.Building.NamingFormat
{
	public class RegularBuildingNameFormatter : BaseRegexBuildingNameFormatter
	{
		public static readonly IBuildingNameFormatter Instance = new RegularBuildingNameFormatter();

		public RegularBuildingNameFormatter()
			: base(new Regex("^W01_B(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)", RegexOptions.IgnoreCase))
		{
		}

		public override string GetName(BuildingPrefabData buildingPrefabData)
		{
			return $"W01_B{buildingPrefabData.BuildingId:00}_T{buildingPrefabData.TileCount}_LV{buildingPrefabData.Level:00}";
		}
	}
}
