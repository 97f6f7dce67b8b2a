/*
 * A promotion popup button: redirect and image URLs, a navigation action, and offset coordinates.
 */
using BoardKings.Navigation;

namespace BoardKings.LoginSettings
{
	public class PromotionButton
	{
		public string ButtonRedirectURL { get; set; }

		public string ButtonImageURL { get; set; }

		public NavigationActionType PopupAction { get; set; }

		public Coordinates ButtonCoordinates { get; set; }
	}
}
