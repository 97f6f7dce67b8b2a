/*
 * Box-opening states; None is 0 and the default, and the others name animation steps.
 */
namespace BoardKings.Gatcha
{
    public enum VendingMachineBoxOpenStateType 
    {
        None,
        BoxFlyingToCamera,
        ShowAvatarsAnimation,
        CompleteSetAnimation,
        IdleAnimation,
        CloseAnimation,
        InventoryAnimation
    }
   
}
