/*
 * Base for session events describing an item obtained from a gatcha box and, when supplied, the
 * avatar it relates to. The constructor turns its inputs into report strings: the item type,
 * utility details for utility boxes, and avatar fields copied from the avatar data. Fields left
 * unset stay at their defaults and so drop out of the serialized event.
 */
using System.ComponentModel;
using BoardKings.Economy;
using BoardKings.Gatcha;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public abstract class BaseBKAnalyticsAvatarData : BaseBKAnalyticsSessionEvent
    {
        private const string ANALYTICS_PERSONALIZED_BOX_NAME = "Personalized";

        private const string ANALYTICS_UTILITY_ITEM_KEYS_NAME = "Coins";
        private const string ANALYTICS_UTILITY_ITEM_ENERGY_NAME = "Rolls";
        private const string ANALYTICS_UTILITY_ITEM_COP_NAME = "Police";


        public string ItemType { get; private set; }
        [DefaultValue(null)]
        public string ItemUtilityType { get; private set; }
        [DefaultValue(0)]
        public long ItemUtilityAmount { get; private set; }
        [JsonProperty("ThemeID"), DefaultValue(null)]
        public string ThemeId { get; private set; }
        [JsonProperty("AvatarID")]
        public string AvatarId { get; private set; }
        public string AvatarType { get; private set; }
        public int AvatarSize { get; private set; }
        [DefaultValue(null)]
        public string AvatarTheme { get; private set; }
        [DefaultValue(null)]
        public string AvatarRarity { get; private set; }

        public BaseBKAnalyticsAvatarData(string eventName, GatchaBoxType gatchaBoxType, bool isPersonalized, string themeId, PurchaseItemType itemUtilityType, long itemUtilityAmount, BKAnalyticsAvatarData analyticsAvatarData) : base(eventName)
        {

            // A personalized box reports Personalized whatever its box type; otherwise the box
            // type name is used.
            if (isPersonalized)
            {
                ItemType = ANALYTICS_PERSONALIZED_BOX_NAME;
            }
            else
            {
                ItemType = gatchaBoxType.ToString();
            }

            ThemeId = themeId;

            // Utility details depend only on the box type, so a personalized utility box still
            // reports them. For other boxes they stay null and 0 and are omitted.
            if (gatchaBoxType == GatchaBoxType.Utility)
            {
                // Energy maps to Rolls, Keys to Coins and Cop to Police; any other item type
                // leaves ItemUtilityType null.
                switch (itemUtilityType)
                {
                    case PurchaseItemType.Energy:
                        ItemUtilityType = ANALYTICS_UTILITY_ITEM_ENERGY_NAME;
                        break;
                    case PurchaseItemType.Keys:
                        ItemUtilityType = ANALYTICS_UTILITY_ITEM_KEYS_NAME;
                        break;
                    case PurchaseItemType.Cop:
                        ItemUtilityType = ANALYTICS_UTILITY_ITEM_COP_NAME;
                        break;
                }

                ItemUtilityAmount = itemUtilityAmount;
            }

            // Without avatar data, all avatar fields keep their defaults and are left out of the
            // JSON.
            if (analyticsAvatarData != null)
            {
                AvatarId = analyticsAvatarData.AvatarName;
                AvatarType = analyticsAvatarData.AvatarType.ToString();
                AvatarSize = analyticsAvatarData.AvatarSize;
                AvatarTheme = analyticsAvatarData.AvatarThemeName;
                AvatarRarity = analyticsAvatarData.AvatarRarity.ToString();
            }
        }
    }
}
