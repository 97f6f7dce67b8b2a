/*
 * Marker view type for the generic confirm popup, behaving as PopupView.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupConfirmView : PopupView
    {
    }
}
