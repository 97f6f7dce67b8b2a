namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupRateUsThanksMediator.
    /// </summary>
    public class PopupRateUsThanksView : PopupView
    {
    }
}
