/*
 * Gathers the avatar fields sent with analytics events by looking them up in the inventory data.
 */
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsAvatarData
	{

		/// <summary>
		/// Looks everything up by id, including the avatar data itself; the theme is fetched
		/// separately for its id and its name.
		/// </summary>
		public BKAnalyticsAvatarData(IInventoryData inventoryData, int avatarId)
		{
			AvatarId = avatarId;
			AvatarName = inventoryData.GetAvatarName(avatarId);
			AvatarData avatarData = inventoryData.GetAvatarById(avatarId);
			AvatarType = (AvatarType)avatarData.AvatarType;
			AvatarSize = avatarData.AvatarSize;
			AvatarThemeId = inventoryData.GetAvatarTheme(avatarId).ThemeId;
			AvatarThemeName = inventoryData.GetAvatarTheme(avatarId).ThemeName;
			AvatarRarity = avatarData.Rarity;
		}

		/// <summary>
		/// Takes id, type and size from the given data but still fetches name, theme and rarity
		/// from the inventory by id.
		/// </summary>
		public BKAnalyticsAvatarData(IInventoryData inventoryData, AvatarData avatarData)
		{
			AvatarId = avatarData.AvatarId;
			AvatarName = inventoryData.GetAvatarName(AvatarId);
			AvatarType = (AvatarType)avatarData.AvatarType;
			AvatarSize = avatarData.AvatarSize;
			ThemeData theme = inventoryData.GetAvatarTheme(AvatarId);
			AvatarThemeId = theme.ThemeId;
			AvatarThemeName = theme.ThemeName;
			AvatarRarity = inventoryData.GetAvatarById(AvatarId).Rarity;
		}

		public int AvatarId { get; set; }

		public string AvatarName { get; set; }

		public AvatarType AvatarType { get; set; }

		public int AvatarSize { get; set; }

		public IdolRarityType AvatarRarity { get; set; }

		public int AvatarThemeId { get; set; }

		public string AvatarThemeName { get; set; }
	};

}
