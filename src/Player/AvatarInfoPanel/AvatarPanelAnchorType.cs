/*
 * Positions where an avatar info panel may anchor.
 */
namespace BoardKings.Player.AvatarInfoPanel
{
	public enum AvatarPanelAnchorType
	{
		Top,
		Left,
		Right,
		TopOrigin,
		BottomOrigin
	}
}
