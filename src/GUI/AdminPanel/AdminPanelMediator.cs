/*
 * Shows or hides the admin panel on every ToggleAdminPanelSignal. Visibility is tracked here
 * rather than read from the view.
 */
using BoardKings.GUI.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.AdminPanel {
    
    public class AdminPanelMediator : BaseMediator<AdminPanelView> {
        
        bool _isVisible = false;

        [Inject]
        public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }

        public override void OnRegister() {
            ToggleAdminPanelSignal.AddListener(OnToggleAdminPanel);
        }

        void OnToggleAdminPanel() {
            // The flag starts false, so the first dispatch shows the panel and the second hides
            // it.
            _isVisible = !_isVisible;

            MediatedView.ShowHide( _isVisible );
        }

        public override void OnRemove() {
            ToggleAdminPanelSignal.RemoveListener(OnToggleAdminPanel);
        }
    }
}
