/*
 * Reads and writes dependency prefab names shaped W01_D<id>_T<tiles>_LV<level>, matched
 * case-insensitively from the start. GetName pads id and level to two digits, so id 3, tiles 4,
 * level 1 gives W01_D03_T4_LV01.
 */
using System.Text.RegularExpressions;

namespace BoardKings.Building.NamingFormat
{
	public class DependencyBuildingNameFormatter : BaseRegexBuildingNameFormatter
	{
		public static readonly IBuildingNameFormatter Instance = new DependencyBuildingNameFormatter();

		public DependencyBuildingNameFormatter()
			: base(new Regex("^W01_D(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)", RegexOptions.IgnoreCase))
		{
		}

		public override string GetName(BuildingPrefabData buildingPrefabData)
		{
			return $"W01_D{buildingPrefabData.BuildingId:00}_T{buildingPrefabData.TileCount}_LV{buildingPrefabData.Level:00}";
		}
	}
}
