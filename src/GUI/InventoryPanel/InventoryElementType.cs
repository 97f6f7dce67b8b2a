/*
 * Inventory item kinds; Avatars is an alias equal to Avatar, so both are 0.
 */
using System;

namespace BoardKings.GUI.InventoryPanel
{
    [Serializable]
    public enum InventoryElementType
    {
        Avatar,
        Dice,
        Avatars = Avatar
    }
}
