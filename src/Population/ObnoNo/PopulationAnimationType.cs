/*
 * Animations for population members, including party, birth and removal.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationAnimationType
	{
		Happy,
		Shoot,
		Idle,
		FallOnRun,
        PartyShootConfety,
		JumpAndRotate,
		Rest,
		Default,
        Born,
        Remove
	}
}
