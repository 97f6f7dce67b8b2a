/*
 * View states; HighPoly is 0 and the default.
 */
namespace BoardKings.Gatcha
{
    public enum VendingMachineViewState
    {
        HighPoly,
        LowPoly,
        Box
    }

}
