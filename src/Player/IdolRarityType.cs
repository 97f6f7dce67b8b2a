/*
 * Idol rarities in one byte, from common to legendary.
 */
namespace BoardKings.Player
{
	public enum IdolRarityType : byte
	{
		Common,
		Rare,
		Legendary
	}
}
