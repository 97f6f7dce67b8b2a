using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	/// <summary>
	/// When player gets sent to jail the boards true position gets back to the players position
	/// </summary>
    public class FixPiggySignal : Signal {}
}
