/*
 * Callbacks a box-opening flow raises on its delegate: open start, idle-animation stop,
 * complete-set unlock and skip to idle.
 */
namespace BoardKings.Gatcha
{
    public interface IVendingMachineBoxDelegate
    {
        void OnStartOpenBox();
        void OnStopIdleAnimation();
        void CompletSetUnlockAvatar();
        void OnBoxSkipedToIdle();
    }
}
