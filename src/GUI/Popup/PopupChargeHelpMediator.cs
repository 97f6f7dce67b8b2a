/*
 * Binds the charge help view to the ChargeHelp popup type; everything else comes from
 * BasePopupHelpMediator.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupChargeHelpMediator : BasePopupHelpMediator
    {
        [Inject]
        public PopupChargeHelpView PopupChargeHelpView { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.ChargeHelp; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupChargeHelpView; }
        }
    }
}
