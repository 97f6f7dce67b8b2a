using strange.extensions.signal.impl;

namespace BoardKings.EngageButton
{
	/// <summary>
	/// Holds the signals that let states and other code drive the button's state stack without a
	/// reference to the mediator.
	/// </summary>
	public class EngageButtonService : IEngageButtonService
	{
		private readonly Signal<IEngageButtonState, IEngageButtonState> _engageButtonChangeStateSignal =
			new Signal<IEngageButtonState, IEngageButtonState>();
		private readonly Signal<IEngageButtonState> _engageButtonPopStateSignal =
			new Signal<IEngageButtonState>();
		private readonly Signal<IEngageButtonState> _engageButtonPushStateSignal =
			new Signal<IEngageButtonState>();
		private readonly Signal<EngageButtonBarData> _engageButtonChangeTextSignal = new Signal<EngageButtonBarData>();
		private readonly Signal _engageButtonRequestReleaseSignal = new Signal();



		/// <summary>
		/// Signal that asks the statemachine to change from one state to another.
		/// </summary>
		/// <value>The engage button change state signal.</value>
		public Signal<IEngageButtonState, IEngageButtonState> EngageButtonChangeStateSignal
		{
			get { return _engageButtonChangeStateSignal; }
		}

		/// <summary>
		/// An engage button state sets up a stack that allows it to push and pop to the current state.
		/// The state in the statemachine could have changed, so this signal allows the state to pass
		/// down its current state object, and to only pop that state.
		/// </summary>
		/// <value>The engage button pop state signal.</value>
		public Signal<IEngageButtonState> EngageButtonPopStateSignal
		{
			get { return _engageButtonPopStateSignal; }
		}

		/// <summary>
		/// Pushes the state to the state stack.
		/// </summary>
		/// <value>The engage button push state signal.</value>
		public Signal<IEngageButtonState> EngageButtonPushStateSignal
		{
			get { return _engageButtonPushStateSignal; }
		}

		/// <summary>
		/// Asks the view to release a held press; the release itself happens in the view's next
		/// Update.
		/// </summary>
		public Signal EngageButtonRequestReleaseSignal
		{
			get { return _engageButtonRequestReleaseSignal; }
		}
	}
}
