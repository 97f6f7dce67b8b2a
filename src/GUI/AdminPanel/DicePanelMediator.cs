/*
 * Takes the two die values picked in DicePanelView and stores them as a new two-element array in
 * AdminModel.NextThrowDiceResult, in the order they arrive.
 */
using BoardKings.Admin;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel {
    public class DicePanelMediator : Mediator {
        [Inject]
        public IAdminModel AdminModel { get; private set; }
        [Inject]
        public DicePanelView MediateDicePanelView { get; private set; }

        public override void OnRegister() {
            MediateDicePanelView.SetResultSignal.AddListener(OnSetResult);
        }

        void OnSetResult(byte dieOne, byte dieTwo)
        {
            AdminModel.NextThrowDiceResult = new[] { dieOne, dieTwo };
        }
        
        public override void OnRemove() {
            MediateDicePanelView.SetResultSignal.RemoveListener(OnSetResult);
        }
    }
}
