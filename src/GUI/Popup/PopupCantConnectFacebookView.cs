/*
 * Marker view type for the can't-connect-Facebook popup, behaving as PopupView.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupCantConnectFacebookView : PopupView
    {
    }
}
