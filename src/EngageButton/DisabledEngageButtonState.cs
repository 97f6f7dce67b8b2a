/*
 * A state that blocks button input while it is active: entering turns IsInteractable off on the
 * given view, and exiting turns it back on and drops the view reference.
 */
namespace BoardKings.EngageButton
{
    public class DisabledEngageButtonState : IEngageButtonState
    {
		private EngageButtonView _view;

		public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
		{
			_view = engageButtonView;
			_view.IsInteractable = false;
		}

		public override void OnExit(IEngageButtonState nextState)
		{
			_view.IsInteractable = true;
			_view = null;
		}

		public override void OnUpdate()
		{
		}
	}
}
