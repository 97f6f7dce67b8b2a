namespace BoardKings.GUI.InventoryPanel
{
    /// <summary>
    /// Title element with the default avatar theme strategy and material greying.
    /// </summary>
    public class InventoryTitleView : InventoryMaterialAvailabilityElement
    {
    }//class InventoryTitleView
}//namespace BoardKings.GUI.InventoryPanel
