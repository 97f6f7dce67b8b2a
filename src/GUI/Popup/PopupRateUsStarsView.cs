namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupRateUsStarsMediator.
    /// </summary>
    public class PopupRateUsStarsView : PopupView
    {
    }
}
