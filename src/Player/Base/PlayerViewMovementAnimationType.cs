/*
 * Movement animation styles for a player view, with two slow-motion variants.
 */
namespace BoardKings.Player.Base
{
	public enum PlayerViewMovementAnimationType
	{
		Normal,
		SlowMotion1,
		SlowMotion2,
		LastMove
	}

}
