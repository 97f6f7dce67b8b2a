/*
 * IEngageButton is the stack-based state machine contract the mediator implements.
 * IEngageButtonState is the base for its states, which get the machine, view and previous state on
 * entry, and the next state on exit.
 */
namespace BoardKings.EngageButton
{
	public interface IEngageButton
	{
		void PushState(IEngageButtonState nextState);
		void PopState(IEngageButtonState currentState);
		void ChangeState(IEngageButtonState currentState, IEngageButtonState nextState);
		IEngageButtonState CurrentState { get; }
	}

	public abstract class IEngageButtonState
	{
		public bool Immediately { get; set; }

		public abstract void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState);

		public abstract void OnExit(IEngageButtonState nextState);

		public abstract void OnUpdate();
	}
}
