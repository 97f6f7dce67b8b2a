/*
 * Marker PopupView subtype injected as the view of PopupPermissionMediator; it adds nothing.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupPermissionView : PopupView
    {
    }
}
