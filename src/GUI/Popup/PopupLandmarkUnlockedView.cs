/*
 * View for the landmark unlocked popup; it adds no members.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupLandmarkUnlockedView : PopupView
    {
    }
}
