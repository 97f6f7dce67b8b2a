/*
 * Holds the resources folder, name formats and matching regex patterns for building, dependency
 * and special prefabs.
 */
namespace BoardKings.Building
{
    public static class BuildingConsts
    {
        public const string RESOURCES_BUILDINGS_ROOT = "Buildings";

        /// <summary>
        /// Placeholders are the building id padded to two digits, the grid cell count, and the
        /// level padded to two digits: 3, 4 and 2 give W01_B03_T4_LV02.
        /// </summary>
        public const string BUILDING_RESOURCE_FORMAT = "W01_B{0:00}_T{1}_LV{2:00}";
        public const string DEPENDENCY_RESOURCE_FORMAT = "W01_D{0:00}_T{1}_LV{2:00}";
        public const string SPECIAL_RESOURCE_FORMAT = "W01_S{0:00}_T{1}_LV{2:00}";

        /// <summary>
        /// The pattern is anchored only at the start, so text after the level digits still matches;
        /// groups are read by the names declared below.
        /// </summary>
        public const string BUILDING_RESOURCE_REGEXP_PATTERN = "^W01_B(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";
        public const string DEPENDENCY_RESOURCE_REGEXP_PATTERN = "^W01_D(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";
        public const string SPECIAL_RESOURCE_REGEXP_PATTERN = "^W01_S(?<buildingId>\\d+)_T(?<gridCellCount>\\d+)_LV(?<level>\\d+)";

        public const string BUILDING_REGEX_GROUP_NAME_BUILDING_ID = "buildingId";
        public const string BUILDING_REGEX_GROUP_NAME_GRID_CELL_COUNT = "gridCellCount";
        public const string BUILDING_REGEX_GROUP_NAME_LEVEL = "level";
    }
}
