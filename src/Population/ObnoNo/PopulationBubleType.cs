/*
 * Speech bubble kinds a population member can show, from Love to ChangeTheme.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationBubleType
	{
		Love,
		Jail,
		RandomTolk,
		Cop,
		Wow,
		Bye,
		Double,
		What, 
		Card,
		Panic,
		Warning,
		ChangeDice,
		StealSuccess,
		Hi,
		Gibrish,
        KeepRolling,
        ChangeTheme
	}
}
