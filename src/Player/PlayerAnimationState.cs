/*
 * Animation states a player can be in, from static to card.
 */
namespace BoardKings.Player
{
	public enum PlayerAnimationState
	{
		Static,
		IdleImmediate,
		Idle,
		Card
	}
}
