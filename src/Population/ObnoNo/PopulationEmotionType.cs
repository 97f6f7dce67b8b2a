/*
 * Emotions for population members, with Default first as zero.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationEmotionType
	{
		Default,
		Scare,
		Inlove,
		Danger
	}
}
