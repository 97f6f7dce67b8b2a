/*
 * Avatar sizes stored in one byte, numbered from one.
 */
namespace BoardKings.Player
{
	public enum AvatarSizeType : byte
	{
		Small = 1,
		Medium = 2,
		Large = 3,
		Profile_1 = 4
	}
}
