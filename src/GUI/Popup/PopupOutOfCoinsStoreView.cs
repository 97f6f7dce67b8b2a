/*
 * Adds nothing to PopupView; it gives the out-of-coins popup its own view type.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupOutOfCoinsStoreView : PopupView 
    {
    }
}
