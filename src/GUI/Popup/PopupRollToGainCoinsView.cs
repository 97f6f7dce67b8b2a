namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupRollToGainCoinsMediator.
    /// </summary>
    public class PopupRollToGainCoinsView : PopupView
    {
    }
}
