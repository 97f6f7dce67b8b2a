/*
 * Ways to handle a multiplier when rolls run out; values start at one.
 */
namespace BoardKings.Multipliers
{
	public enum MultiplierOutOfRollsStrategy
	{
        DontChange = 1,
        ChangeToHighestAvailable = 2,
        ChangeToX1 = 3,
        OpenMultiplierPanel = 4,
    }
}
