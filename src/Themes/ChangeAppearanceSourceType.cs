/*
 * Serializable sources of an appearance change, from inventory to layout moves.
 */
using System;

namespace BoardKings.Themes
{
	[Serializable]
	public enum ChangeAppearanceSourceType
	{
		Inventory,
		ThemeUnlock,
		DiceUnlock,
		AvatarCollect,
		Tutorial,
		CheatEngine,
		Tournament,
        LayoutMove
	}
}
