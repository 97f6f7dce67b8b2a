/*
 * Which bottom panel view is shown: none, all, inventory, landmarks or missions.
 */
namespace BoardKings.GUI.BottomPanel
{
    public enum BottomPanelViewType
    {
        None,
        All,
        Inventory,
        Landmarks,
        Missions
    }
}
