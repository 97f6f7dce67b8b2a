/*
 * Marker PopupView subtype injected as the view of PopupRateUsSorryMediator; it adds nothing.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupRateUsSorryView : PopupView
    {
    }
}
