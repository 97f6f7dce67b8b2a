/*
 * Adds nothing to PopupView; it gives the out-of-gems popup its own view type.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupOutOfGemsView : PopupView
	{
	}
}
