/*
 * Purchasable item kinds; numbering starts at 2, so Keys is 2 and Premium is 7.
 */
namespace BoardKings.Economy
{
    public enum PurchaseItemType
    {
        Keys = 2,
        Energy,
        Avatar,
        Dice,
        Cop,
        Premium
    }
}
