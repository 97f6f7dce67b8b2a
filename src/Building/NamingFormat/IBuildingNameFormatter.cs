/*
 * Converts between building prefab file names and BuildingPrefabData: a parse check, a try-parse,
 * and name building.
 */
namespace BoardKings.Building.NamingFormat
{
    public interface IBuildingNameFormatter
    {
        bool CanParse(string filename);
        bool TryParseBuildingPrefabData(string filename, out BuildingPrefabData buildingPrefabData);
        string GetName(BuildingPrefabData buildingPrefabData);
    }
}
