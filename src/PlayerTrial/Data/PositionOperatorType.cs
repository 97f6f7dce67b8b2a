/*
 * Position comparisons: equal, at most, at least, or between.
 */
namespace BoardKings.PlayerTrial.Data
{
	public enum PositionOperatorType
	{
		Equal,
		LesserThanOrEqual,
		GreaterThanOrEqual,
		Between
	}
}
