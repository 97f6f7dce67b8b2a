/*
 * Holds path and name patterns for theme assets, plus the rule that turns a theme id and name into
 * a folder name. ThemeAssetsProvider shares that rule for its Resources lookup and its bundle
 * names. The "_FORMAT" values are string.Format patterns. Most take one argument, but the alpha
 * avatar material and the two glue prefabs take two.
 */
using MideRel.Utils;

namespace BoardKings.Themes
{
	public static class ThemeNamingConsts
	{
		/// <summary>
		/// GetThemeRelativeFolderName fills this with the padded display id and the theme name.
		/// </summary>
		public const string THEME_FOLDER_FORMAT = "{0}_{1}";
		public const string AVATAR_TINT_FORMAT = "Fixed/Tints/Tint_{0}";

		/// <summary>
		/// A path that ends in an extension must have it stripped before Resources.Load, as
		/// ThemeAssetsProvider does for the existence flag. The "Fixed/" paths further down carry
		/// none.
		/// </summary>
		public const string BOARD_SKIN_COLORMAP_FORMAT = "Materials/{0}_ColorMap_2Set.mat";
		public const string BOARD_SKIN_COLORMAP_DIFFUSE_FORMAT = "Materials/{0}_ColorMap_Diffuse.mat";
		public const string BOARD_SKIN_COLORMAP_UNLIT_FORMAT = "Materials/{0}_ColorMap_Unlit.mat";
		public const string BOARD_SKIN_UNLIT_FORMAT = "Materials/{0}_Unlit.mat";
		public const string BOARD_SKIN_MATCAP_FORMAT = "Materials/{0}_Matcap_Glass.mat";

		public const string PLAYER_SKIN_MAP_FORMAT = "Materials/{0}_Avatar.mat";
		public const string PLAYER_SKIN_SPECIAL_MAP_FORMAT = "Materials/{0}_Avatar_SpecialMat.mat";
		public const string PLAYER_SKIN_ALPHA_MAP_FORMAT = "Materials/{0}_Avatar_Alpha_{1}.mat";
		public const string PLAYER_SKIN_GATCHA_BOX_UNLIT_FORMAT = "Materials/{0}_Gatcha_Box_Unlit.mat";
		public const string PLAYER_SKIN_GATCHA_BOX_LIT_FORMAT = "Materials/{0}_Gatcha_Box_Lit.mat";
		public const string PLAYER_SKIN_AVATAR_FORMAT = "Avatars/{0}.fbx";
		public const string PLAYER_SKIN_MINIMAP_FORMAT = "Materials/{0}_MiniMap.mat";
		public const string PLAYER_SKIN_DICE_MAP_FORMAT = "Materials/{0}.mat";

		public const string AVATAR_SPRITE_IMAGE_FORMAT = "AvatarSprites/{0}.png";
		public const string DICE_FLAT_IMAGE_FORMAT = "FlatDices/{0}.png";

		public const string SHADOW_COLOR_FORMAT = "Colors/{0}_Shadows.asset";

		public const string LAYOUT_NAME_COLOR_FORMAT = "Colors/{0}_LayoutName.asset";

		public const string LAYOUT_OUTLINE_COLOR_FORMAT = "Colors/{0}_LayoutOutline.asset";

		public const string BACKGROUND_DATA_FORMAT = "Data/{0}_BG.asset";

		public const string BOARD_SKIN_SPHERE_FORMAT = "Materials/{0}_BG_Sphere.mat";

		public const string INNER_GLUE_FORMAT = "Glue/Glue_{0}_{1}_inner.prefab";
		public const string OUTER_GLUE_FORMAT = "Glue/Glue_{0}_{1}_outer.prefab";

		public const string FLAT_AVATAR_SPRITE_IMAGE_FORMAT = "FlatAvatars/{0}.png";

		public const string THEME_VENDING_MACHINE_BOX_PREFAB_PATH = "VendingMachine/VMBox.prefab";
		public const string THEME_LOGO_ATLAS_PATH = "Sprites/ThemeLogo.png";
		public const string STEAL_LOCK_SPRITE_PATH = "Sprites/StealLock.png";
		public const string MINIMAP_PREFAB_PATH = "VendingMachine/MiniMap.prefab";
		public const string THEME_LAYOUT_PATHE = "LayoutData/ThemeLayoutConnection.asset";
		/// <summary>
		/// TestThemeAvailableInResources treats the presence of this marker under a theme's
		/// Resources folder as proof that the theme ships with the build.
		/// </summary>
		public const string THEME_EXISTENCE_IN_RESOURCES_TEST_FLAG_PATH = "THEME_EXISTENCE_TEST_FLAG";

		public const string THEME_LOGO_SPRITE_NAME = "Logo";
		public const string DEFAULT_THEME_LOGO_PATH = "Fixed/ThemeLogo";
		public const string DEFAULT_FLAT_AVATAR_SPRITE_IMAGE_PATH = "Fixed/DefaultAvatar";
		public const string GENERIC_VENDING_MACHINE_BOX_PREFAB_PATH = "Fixed/Boxes/VMBox_Generic";
		public const string GOLD_VENDING_MACHINE_BOX_PREFAB_PATH = "Fixed/Boxes/VMBox_Gold";
		public const string UTILITY_VENDING_MACHINE_BOX_PREFAB_PATH = "Fixed/Boxes/VMBox_Utility";

		public const string GOLD_BOX_BOTTOM_LID_MINIMAP_FORMAT = "Materials/{0}_MiniboardMap.mat";
		public const string GOLD_BOX_BOTTOM_LID_PREFIX = "gold_box_bottom_lid";

		public const string COLOR_MAP_SECOND_SET_PREFIX = "colormap_2set";
		public const string COLOR_MAP_DIFFUSE_PREFIX = "colormap_diffuse";
		public const string COLOR_MAP_UNLIT_PREFIX = "colormap_unlit";
		public const string UNLIT_PREFIX = "unlit";
		public const string THEME_ALPHA_PREFIX = "theme_alpha";
		public const string MATCAP_GLASS_PREFIX = "matcap_glass";

        public const string AVATAR_MAP_PREFIX = "avatar_map";
        public const string AVATAR_SPECIAL_MAP_PREFIX = "specialmat";
        public const string AVATAR_MAP_ALPHA_PREFIX = "avatars_map_alpha";
        public const string ALPHA_AVATARS_PREFIX = "alpha_avatars";
        public const string MATCAP_AVATARS_PREFIX = "matcap_avatars";
        public const string AVATARS_PREFIX = "avatars";

		public const string DICE_PREFIX = "dice";

		public const string FIXED_PREFIX = "fixed";
		public const string FIXED_COLOR_MAP_MATERIAL = "Fixed_Map_2Set";
		public const string FIXED_MATCAP_GLASS_MATERIAL = "Fixed_Matcap_Glass";
		public const string FIXED_MATCAP_GOLD_MATERIAL = "Fixed_Matcap_Gold";
		public const string FIXED_MATCAP_METAL_MATERIAL = "Fixed_Matcap_Metal";
		public const string FIXED_TRANSPARENT_GLASS_MATERIAL = "Fixed_Transparent_Glass";
		public const string FIXED_MAP_PREFIX = "fixed_map";
		public const string FIXED_MATCAP_GLASS_PREFIX = "fixed_matcap_glass";
		public const string FIXED_MATCAP_GOLD_PREFIX = "fixed_matcap_gold";
		public const string FIXED_MATCAP_METAL_PREFIX = "fixed_matcap_metal";
		public const string FIXED_TRANSPARENT_GLASS_PREFIX = "fixed_transparent_glass";

		/// <summary>
		/// Despite the _PREFIX suffix, these three are format patterns with one placeholder each.
		/// </summary>
		public const string FIXED_AVATAR_EPIC_PREFIX = "Fixed_Avatar_{0}";
		public const string FIXED_AVATAR_PARTICLE_EPIC_PREFIX = "Fixed_Avatar_Particle_{0}";
		public const string FIXED_AVATAR_SMALL_PARTICLE_EPIC_PREFIX = "Fixed_Avatar_Particle_{0}_VM";

		public static string GetThemeRelativeFolderName(int themeId, string themeName)
		{
			// The id is shown one-based and padded to two digits: id 0 gives "01", id 9 gives
			// "10", and id 99 gives "100", since PadLeft never truncates. Theme 0 named "Forest"
			// therefore becomes "01_Forest".
			string themeDisplayId = (themeId + 1).ToString().PadLeft(2, '0');
			string name = string.Format(THEME_FOLDER_FORMAT, themeDisplayId, themeName);

			return name;
		}
	}
}
