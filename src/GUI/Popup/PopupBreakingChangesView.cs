/*
 * Marker view type for the breaking-changes popup, behaving as PopupView.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupBreakingChangesView : PopupView
    {
    }
}
