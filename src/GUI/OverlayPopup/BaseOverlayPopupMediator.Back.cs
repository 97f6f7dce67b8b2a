namespace BoardKings.GUI.OverlayPopup
{
    public abstract partial class BaseOverlayPopupMediator<T>
    {
        /// <summary>
        /// Registers this View to the BackManager: back hides the popup, once.
        /// </summary>
        private void RegisterViewForBack()
        {
            BackManager.RegisterBack(MediatedView, MediatedView.Hide, true);
        }
    }
}
