using BoardKings.Gatcha.Signals;
using BoardKings.Player.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// Hides the tile's box while the vending machine is open, and shows it locked until the machine is unlocked.
    /// </summary>
    public class GatchaTileBoxMediator : BaseMediator<GatchaTileBoxView>
    {
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            AddListener<GatchaStateChanged, bool>(OnGatchaStateChanged);
            AddListener<PlayerDataChangedSignal>(RefreshLock);
            RefreshLock();
        }

        private void OnGatchaStateChanged(bool gatchaShown)
        {
            MediatedView.SetBoxVisible(!gatchaShown);
        }

        private void RefreshLock()
        {
            MediatedView.SetLocked(!VendingMachineModel.IsGatchaUnlocked);
        }
    }
}
