using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    /// <summary>
    /// Raised when the player was hard moved into a new state. This signal can be dispatched
    /// after MovePlayerSignal handling is complete in order to block the player view and
    /// update to the final board state.
    /// </summary>
	public class PlayerHardMovedSignal : Signal {}
}
