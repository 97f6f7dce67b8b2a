/*
 * Records an appearance change, turning optional enum choices into strings or numbers and leaving
 * them null when not given.
 */
using System.ComponentModel;
using BoardKings.Player;
using BoardKings.Themes;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventAppearanceChange : BaseBKAnalyticsSessionEvent
	{
		/// <summary>
		/// DefaultValue(null) marks fields that Json.NET can omit when set to ignore default
		/// values; JsonProperty sends this field as ThemeID.
		/// </summary>
		[JsonProperty("ThemeID"), DefaultValue(null)]
		public string ThemeId;
		[JsonProperty("DiceID"), DefaultValue(null)]
		public string DiceId;
		[JsonProperty("AvatarID"), DefaultValue(null)]
		public string AvatarId;
		
		[DefaultValue(null)]
		public string AvatarType;
		[DefaultValue(null)]
		public int? AvatarSize;
		
		[DefaultValue(null)]
		public string AvatarTheme;

		[DefaultValue(null)]
		public string AvatarRarity;

		public string TriggeredBy;

		public BKAnalyticsEventAppearanceChange(string themeName, string diceName, string avatarName, AvatarType? avatarType, AvatarSizeType? avatarSize, string avatarTheme, IdolRarityType? avatarRarity, ChangeAppearanceSourceType triggeredBy)
			:base("Appearance_Change")
		{
			ThemeId = themeName;
			DiceId = diceName;
			AvatarId = avatarName;
			AvatarType = avatarType.HasValue ? avatarType.Value.ToString() : null;
			// The size enum is cast through byte to its numeric value.
			AvatarSize = avatarSize.HasValue ? (int)(byte)avatarSize.Value : (int?) null;
			AvatarTheme = avatarTheme;
			AvatarRarity = avatarRarity.HasValue ? avatarRarity.ToString() : null;
			// TriggeredBy is not nullable, so it always carries the source's enum name.
			TriggeredBy =triggeredBy.ToString();
		}
	}
}
