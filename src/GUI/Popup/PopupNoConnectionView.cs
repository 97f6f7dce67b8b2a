/*
 * Adds nothing to PopupView; it gives the no-connection popup its own view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupNoConnectionView : PopupView
	{
	}
}
