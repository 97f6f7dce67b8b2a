/*
 * Button states; Normal is 0 and the default.
 */
namespace BoardKings.Gatcha
{
    public enum VendingMachineButtonStateType
    {
        Normal,
        Free,
        Disabled
    }

}
