/*
 * Shows and hides the charge button view in step with the engage button and the multiplier panel.
 * Visibility and visual changes only take effect while multipliers are available. The engage
 * button's state is tracked from the view's appear and disappear signals. The panel signal then
 * decides visibility: the button shows when the panel hides and hides when the panel shows.
 * Multiplier changes refresh the visuals with the current multiplier.
 */
namespace BoardKings.EngageButton
{
	using BoardKings.Services;
	using BoardKings.Utils.StrangeIOC;
	using BoardKings.Multipliers.Signals;

	public class ChargeButtonMediator : BaseMediator<ChargeButtonView>
	{
		[Inject]
		public IMultiplierService MultiplierService { get; private set; }

		[Inject]
		public MultiplierPanelVisibilityChangingSignal MultiplierPanelVisibilityChangingSignal { get; private set; }

		/// <summary>
		/// Set by the view's appear and disappear signals and read when the panel's visibility
		/// changes.
		/// </summary>
		private bool _engageButtonVisible = false;
		
		public override void OnRegister() {
			MediatedView.OnEngageAppeared.AddListener(OnEngageEnter);
			MediatedView.OnEngageDissapearing.AddListener(OnEngageExit);
			MultiplierPanelVisibilityChangingSignal.AddListener(OnMultiplierPanelVisibilityChanging);
			MultiplierService.ChangedMultiplierSignal.AddListener(MultiplierChanged);
			// Called after the listeners are attached, so the view's signals already have their
			// handlers.
			MediatedView.Initialize();
		}

		public override void OnRemove() {
			base.OnRemove();
			MediatedView.OnEngageAppeared.RemoveListener(OnEngageEnter);
			MediatedView.OnEngageDissapearing.RemoveListener(OnEngageExit);
			MultiplierPanelVisibilityChangingSignal.RemoveListener(OnMultiplierPanelVisibilityChanging);
			MultiplierService.ChangedMultiplierSignal.RemoveListener(MultiplierChanged);
		}
		
		private void MultiplierChanged() {
			// Changes arriving while multipliers are unavailable leave the visuals as they were.
			if (MultiplierService.MultipliersAvailable) {
				MediatedView.ConfigureVisuals(MultiplierService.CurrentMultiplier);
			}
		}

		private void OnEngageEnter() {
			_engageButtonVisible = true;
			if (MultiplierService.MultipliersAvailable) {
				MediatedView.ConfigureVisuals(MultiplierService.CurrentMultiplier);
				MediatedView.SetVisibility(true);
			}
		}

		private void OnEngageExit() {
			_engageButtonVisible = false;
			if (MultiplierService.MultipliersAvailable) {
				MediatedView.SetVisibility(false);
			}
		}

		private void OnMultiplierPanelVisibilityChanging(bool isPanelVisible) {
			// When the engage button is hidden and the panel is hiding too, the button stays
			// hidden. In every other case it becomes the opposite of the panel: for example, a
			// panel opening hides it even while the engage button is hidden.
			if (!_engageButtonVisible && !isPanelVisible) {
				return;
			}

			if (MultiplierService.MultipliersAvailable) {
				MediatedView.SetVisibility(!isPanelVisible);
			}
		}
	}
}
