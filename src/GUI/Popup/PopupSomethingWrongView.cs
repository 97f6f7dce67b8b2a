namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupSomethingWrongMediator.
    /// </summary>
    public class PopupSomethingWrongView : PopupView
    {
    }
}
