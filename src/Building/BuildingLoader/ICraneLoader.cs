/*
 * Takes a set of cranes and returns the loaded crane for a given level.
 */
namespace BoardKings.Building.BuildingLoader
{
    public interface ICraneLoader
    {
        void SetCranes(BuildingCrane[] cranes);

        ILoadedBuilding GetCrane(int forLevel);
    }
}
