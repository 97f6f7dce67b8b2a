/*
 * Adds nothing to PopupView; it gives the coming-soon popup its own injectable view type.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksComingSoonView : PopupView
    {
    }
}
