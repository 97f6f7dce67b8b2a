/*
 * Delivers an offer wrapper to NavigationButtonMediator, which deactivates the button when the
 * wrapper, offer or sprite is null.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Navigation
{
	public class NavigationOfferSetupSignal : Signal<NavigationOfferWrapper>{ }
}
