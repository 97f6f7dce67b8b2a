/*
 * Avatar tiers stored in one byte, numbered from zero.
 */
namespace BoardKings.Player
{
	public enum AvatarType : byte
	{
		Basic,
		Silver,
		Gold,
		Rainbow,
		AlphaDefault,
	}
}
