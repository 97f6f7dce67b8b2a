/*
 * Bubble animation styles, BubleReaction and BubleTolk.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationBubleAnimationType
	{
		BubleReaction,
		BubleTolk
	}
}
