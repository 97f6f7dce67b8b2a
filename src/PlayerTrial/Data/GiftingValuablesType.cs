/*
 * Kinds of valuables used as trial prizes.
 */
namespace BoardKings.PlayerTrial.Data
{
	public enum GiftingValuablesType
	{
		Keys,
		Energy,
		Premium,
		Theme
	}
}
