/*
 * Plain mutable pair of a theme index and an index, with no validation.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using System;

    public class InventorySelectionData
    {
        public int ThemeIndex;
        public int Index;
    }//class InventorySelectionData
}//namespace BoardKings.GUI.InventoryPanel
