/*
 * Pairs a building upgrade's data with whether the request came from the quest menu; the menu flag
 * is fixed at construction, while the data can be replaced.
 */
namespace BoardKings.Building
{
    public class BuildingUpgradeParams
    {
        public BuildingUpgradeParams(BuildingUpgradeData paramBuildingUpgradeData, bool paramIsFromQuestMenu)
        {
            ParamBuildingUpgradeData = paramBuildingUpgradeData;
            ParamIsFromQuestMenu = paramIsFromQuestMenu;
        }
        public BuildingUpgradeData ParamBuildingUpgradeData { get; set; }
        public bool ParamIsFromQuestMenu { get; private set; }
    }
}
