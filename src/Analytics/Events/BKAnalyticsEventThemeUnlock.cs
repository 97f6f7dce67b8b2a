/*
 * Theme_Unlock session event listing the unlocked theme and the two themes that were not chosen.
 * It also records refresh, gem and price details, and turns values that carry no information into
 * null instead of zero. JsonProperty renames the three theme fields to ThemeID, ThemeID2 and
 * ThemeID3 in JSON.
 */
using BoardKings.Economy;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventThemeUnlock : BaseBKAnalyticsSessionEvent
    {
        [JsonProperty("ThemeID")]
        public string ThemeId;
        
        [JsonProperty("ThemeID2")]
        [System.ComponentModel.DefaultValue(null)]
        public string ThemeId2;
        
        [JsonProperty("ThemeID3")]
        [System.ComponentModel.DefaultValue(null)]
        public string ThemeId3;
        
        /// <summary>
        /// Nullable, so "no refreshes" can be stored as null rather than 0.
        /// </summary>
        public int? RefreshesMade;
        public int? GemsUsed;
        
        [System.ComponentModel.DefaultValue(null)]
        public int? PriceGems;
        
        public BKAnalyticsEventThemeUnlock(string unlockedThemeId, string unselectedTheme, string otherUnselectedTheme, int refreshesMade, int gemsUsed, BKResource? price = null) : base("Theme_Unlock")
        {
            ThemeId = unlockedThemeId;
            ThemeId2 = unselectedTheme;
            ThemeId3 = otherUnselectedTheme;
            // Zero or negative counts become null: refreshesMade 0 gives null, while 2 stays 2;
            // the gem count on the next line works the same way.
            RefreshesMade = refreshesMade > 0 ? refreshesMade : (int?)null;
            GemsUsed = gemsUsed > 0 ? gemsUsed : (int?)null;
            // With no price passed (the default), PriceGems is null; otherwise it takes the
            // price's PremiumCurrency amount.
            PriceGems = price.HasValue ? price.Value.PremiumCurrency : (int?)null;
        }
    }
}
