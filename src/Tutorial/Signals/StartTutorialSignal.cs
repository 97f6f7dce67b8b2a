using strange.extensions.signal.impl;

namespace BoardKings.Tutorial.Signals
{
	// A signal dispatched when the tutorial is about to start
	public class StartTutorialSignal : Signal
	{
		/// <summary>
		/// Has no payload.
		/// </summary>
		public StartTutorialSignal()
		{

		}
	}
}
