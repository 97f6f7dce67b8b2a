/*
 * Shows or hides the navigation button from the current navigation offer and UI state. The view
 * starts deactivated, and an offer setup signal initializes it with a sprite and an optional sale
 * timer. Visibility requests from the main UI and from party start or end are filtered, so the
 * button stays hidden without an offer, or on another player's board unless the offer is available
 * in mingle. _visible keeps the last applied visibility, so a later offer setup reapplies it. A
 * press navigates using the offer's action and URL.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Services;
using BoardKings.Timing.SaleTimer;
using UnityEngine;

namespace BoardKings.Navigation
{
	public class NavigationButtonMediator : BaseMediator<NavigationButtonView>
	{
		[Inject] public INavigationService NavigationService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }

		/// <summary>
		/// Starts true so the first offer shows the button unless the UI hid it earlier.
		/// </summary>
		private bool _visible = true;

		public override void OnRegister()
		{
			MediatedView.Deactivate();

			this.GetSignal<NavigationOfferSetupSignal>().AddListener(NavigationOfferSetUp);
			this.GetSignal<SetMainUIVisibilitySignal>().AddListener(SetVisibility);
			this.GetSignal<PartyAboutToStartSignal>().AddListener(OnPartyStarting);
			this.GetSignal<PartyEndedSignal>().AddListener(OnPartyEnded);

			MediatedView.PressedShopSignal.AddListener(PressedNavigate);
		}

		private void SetVisibility(SetMainUIVisibilitySignalContext context)
		{
			// A context without a ShowNavButton value leaves the button unchanged.
			if (!context.ShowNavButton.HasValue)
			{
				return;
			}

			SetVisibility(context.ShowNavButton.Value);
		}

		private void OnPartyStarting()
		{
			SetVisibility(false);
		}

		private void OnPartyEnded()
		{
			SetVisibility(true);
		}

		private void SetVisibility(bool visibility)
		{
			// Requests made before the view is initialized are dropped without updating _visible.
			if (!MediatedView.Initialized)
			{
				return;
			}

			// A forced false is also stored in _visible. For example, on another player's board
			// with AvailableInMingle false, the button stays hidden even when true is requested.
			if (NavigationService.NavigationOffer == null || (!BoardModel.IsOwnBoard && !NavigationService.NavigationOffer.AvailableInMingle))
			{
				visibility = false;
			}

			_visible = visibility;
			MediatedView.SetVisibility(_visible);
		}

		private void PressedNavigate()
		{
			NavigationService.Navigate(NavigationService.NavigationOffer.NavigationAction,
									   NavigationSourceType.NavigationButton,
									   NavigationService.NavigationOffer.RedirectionURL);
		}

		/// <summary>
		/// A missing wrapper, offer or sprite deactivates the view, so visibility requests are
		/// ignored until a valid setup arrives. The timer is shown and registered as a consumer
		/// only when the offer has one.
		/// </summary>
		private void NavigationOfferSetUp(NavigationOfferWrapper navigationData)
		{
			if (navigationData == null || 
			    navigationData.NavigationOffer == null || 
			    navigationData.NavigationSprite == null)
			{
				MediatedView.Deactivate();
				return;
			}

			MediatedView.Initialize(navigationData.NavigationSprite);
			MediatedView.SetActiveTimer(navigationData.NavigationOffer.HasTimer);
			if (navigationData.NavigationOffer.HasTimer)
			{
				navigationData.SaleTimer.AddConsumer(MediatedView);
			}

			SetVisibility(_visible);
		}
	}
}
