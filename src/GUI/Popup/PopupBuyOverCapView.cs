/*
 * Marker view type for the buy-over-cap popup, behaving as PopupView.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupBuyOverCapView : PopupView
    {
    }
}
