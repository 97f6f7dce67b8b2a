using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	/// <summary>
	/// Dispatched when server sends back 'jail the player", this will instant hop to the jail tile.
	/// </summary>
    public class JailPlayerInstantSignal : Signal {}
}
