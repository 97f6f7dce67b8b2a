/*
 * Routes a navigation action from a given source, either with an item bundle or with a URL that
 * defaults to null, and exposes the current navigation offer.
 */
using BoardKings.MultiplierEffects;
using BoardKings.Shop;
using BoardKings.Economy;


namespace BoardKings.Navigation
{
	public interface INavigationService
	{
		NavigationOffer NavigationOffer { get; }

		void Navigate (NavigationActionType navigationType, NavigationSourceType sourceType, ItemsBundle bundle);

		void Navigate (NavigationActionType navigationType, NavigationSourceType sourceType, string navigationUrl = null);
	}
}
