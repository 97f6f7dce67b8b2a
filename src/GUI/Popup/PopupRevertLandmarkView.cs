namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupRevertLandmarkMediator.
    /// </summary>
    public class PopupRevertLandmarkView : PopupView
    {
    }
}
