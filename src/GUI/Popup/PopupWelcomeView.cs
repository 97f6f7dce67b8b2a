namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupWelcomeMediator.
    /// </summary>
    public class PopupWelcomeView : PopupView
    {
    }
}
