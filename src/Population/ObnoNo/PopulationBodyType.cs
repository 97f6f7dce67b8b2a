/*
 * Body colours for population members, black or white.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationBodyType
	{
		Black,
		White
	}
}
