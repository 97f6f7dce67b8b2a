/*
 * View for the Facebook connect success popup; it adds no members.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupFacebookConnectSuccessView : PopupView
    {
    }
}
