/*
 * Engage button state that hides the button while it is pushed and marks it visible again when it
 * is popped. Whether the hiding is immediate follows the button's current state.
 */
using BoardKings.EngageButton;

namespace BoardKings.MiniGames.EngageButton {
	public class InvisibleEngageButtonState : IEngageButtonState {
		private EngageButtonView _view;

		public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState) {
			_view = engageButtonView;
			_view.IsVisible = false;

			engageButtonView.SetVisualState(EngageButtonVisualType.Hidden, engageButton.CurrentState.Immediately);
		}

		public override void OnExit(IEngageButtonState nextState) {
			_view.IsVisible = true;
			_view = null;
		}

		public override void OnUpdate() { }
	}
}
