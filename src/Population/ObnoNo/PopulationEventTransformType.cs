/*
 * Two transform event kinds: player log-in and idol change.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationEventTransformType
	{
		PlayerLogIn,
		ChangeIdol
	}
}
