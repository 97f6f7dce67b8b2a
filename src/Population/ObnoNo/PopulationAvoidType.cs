/*
 * Things a population member can avoid: dice, a MinglePlayer or a police car.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationAvoidType
	{
		Dice,
		MinglePlayer,
		PoliceCar
	}
}
