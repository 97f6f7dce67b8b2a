/*
 * Music contexts; None is listed last, so its value is five, not zero.
 */
namespace BoardKings.Music
{
	public enum MusicType
	{
		Local,
		Mingle,
		Gatcha,
		TownHall,
		Party,
		None
	}
}
