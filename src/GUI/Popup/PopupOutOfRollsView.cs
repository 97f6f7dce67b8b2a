/*
 * Marker PopupView subtype injected as the view of PopupOutOfRollsMediator; it adds nothing.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupOutOfRollsView : PopupView
    {
    }
}
