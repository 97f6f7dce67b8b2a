namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupPlaceLandmarkMediator.
    /// </summary>
    public class PopupPlaceLandmarkView : PopupView
    {                   
    }
}
