/*
 * Base mediator for overlay popups that can tie the view to the back manager and push or pop
 * engage button states. When the view allows BACK to exit, its play signal registers it with
 * BackManager and its hide signal unregisters it. OnRemove drops those listeners again.
 */
namespace BoardKings.GUI.OverlayPopup
{
    using BoardKings.EngageButton;
    using BoardKings.Utils.StrangeIOC;
    using BoardKings.Back;

    public abstract partial class BaseOverlayPopupMediator<T> : BaseMediator<T> where T : BaseOverlayPopupView
    {
        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; set; }
        
        public override void OnRegister()
        {
            base.OnRegister();
            // BackForExit is read at both register and remove; add and remove stay paired only if
            // the value is the same both times.
            if (MediatedView.BackForExit) 
            {
                MediatedView.PlaySignal.AddListener(RegisterViewForBack);
                MediatedView.HideSignal.AddListener(UnregisterViewForBack);		
            }			
        }
        
        public override void OnRemove()
        {
            base.OnRemove();
            if (MediatedView.BackForExit) 
            {
                MediatedView.PlaySignal.RemoveListener(RegisterViewForBack);
                MediatedView.HideSignal.RemoveListener(UnregisterViewForBack);		
            }
        }

        protected void DisableEngageButton(IEngageButtonState state)
        {
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(state);
        }

        protected void EnableEngageButton(IEngageButtonState state)
        {
            EngageButtonService.EngageButtonPopStateSignal.Dispatch(state);
        }

        /// <summary>
        /// Unregisters this View to the BackManager.
        /// </summary>
        private void UnregisterViewForBack()
        {
            BackManager.UnregisterBack(MediatedView);
        }
    }
}
