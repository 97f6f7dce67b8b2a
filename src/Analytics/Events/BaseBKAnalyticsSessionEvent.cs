/*
 * Base for events that carry a snapshot of the player's session and economy state. The constructor
 * sets none of these public fields; they are assigned on the instance and serialized with the rest
 * of the event. Any field left at its default, including nulls and zeros, is dropped from the
 * output. Extra keys can be attached with RegisterDynamicSuperProperty, and they are merged in
 * only when the MixPanel dictionary is built.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public abstract class BaseBKAnalyticsSessionEvent : BaseBKAnalyticsEvent
    {
        public System.DateTime EventTime;
        public int SessionNumber;
        public int EventNumber;
        public string PlayerName;
        [DefaultValue(null)]
        public string FacebookUserPublicID;
        [DefaultValue(0)]
        public long CashBalance;
        [DefaultValue(0)]
        public long CoinsBalance;
        public long PopulationBalance;
        public long GemBalance;
        public int RollBalance;
        [DefaultValue(0)]
        public int PoliceBalance;
        public int PLevel;
        public int BoardLevel;
        public string LayoutId;
        [DefaultValue(0)]
        public int BunniesBalance;
        /// <summary>
        /// This and the other JsonProperty names differ from the field names, so renaming a field
        /// does not change the reported key, but editing the attribute does.
        /// </summary>
        [DefaultValue(0), JsonProperty("Fixes_Left")]
        public int FixesLeft;
        [DefaultValue(0), JsonProperty("Occupied_Buildings")]
        public int OccupiedBuildings;
        [DefaultValue(0), JsonProperty("Meter_Left")]
        public int MeterLeft;

        [JsonProperty("CurrentAvatarID")]
        public string CurrentAvatarId;
        [JsonProperty("CurrentThemeID ")]
        public string CurrentThemeId;

        public bool? EndQuestActive;
        public int? BricksLeft;
        public int? BricksBalance;
        public int? Multiplier;
        public int? MaxMultiplierAvailable;
        [DefaultValue(null), JsonProperty("Coins_To_upgrade")]
        public long? CoinsToNextUnaffordableUpgrade;
        [JsonProperty("Next_Upgrade_Price"), DefaultValue(null)]
        public long? NextUnaffordableUpgradePrice;
        [DefaultValue(null), JsonProperty("Next_Upgrade_Type")]
        public string NextUnaffordableUpgradeType;

        [DefaultValue(null)]
        public string TournamentId;
        [DefaultValue(null)]
        public int? TournamentPoints;
        [DefaultValue(null)]
        public int? TournamentTimer;
        [DefaultValue(null)]
        public bool? IsOrganic;
        [DefaultValue(null)]
        public string AppsFlyerId;

        [DefaultValue(false)]
        public bool IsOnTutorial;

        [DefaultValue(null), JsonProperty("Ads_Media_Source")]
        public string AdsMediaSource;

        [DefaultValue(null)]
        public string CurrentSale;
        [DefaultValue(0)]
        public int SaleTimeLeft;

        [DefaultValue(null)]
        public int? TotalLandmarksInventory;
        [DefaultValue(null)]
        public int? TotalLandmarksUse;

        /// <summary>
        /// Private, so it never reaches ToString's JSON; its entries appear only in the MixPanel
        /// dictionary.
        /// </summary>
        private readonly Dictionary<string, object> _dynamicSuperProperties = new Dictionary<string, object>();

        public BaseBKAnalyticsSessionEvent(string eventName) : base(eventName)
        {
        }

        public void RegisterDynamicSuperProperty(string key, object value)
        {
            // A repeated key replaces the earlier value.
            _dynamicSuperProperties[key] = value;
        }

        public override Dictionary<string, object> MixPanelDictionaryRepresentation()
        {
            Dictionary<string, object> rootDictionary = base.MixPanelDictionaryRepresentation();

            // Applied after the serialized fields, so a dynamic property with the same key as a
            // field overrides it; e.g. registering PlayerName replaces the serialized PlayerName.
            foreach (KeyValuePair<string, object> pair in _dynamicSuperProperties)
            {
                rootDictionary[pair.Key] = pair.Value;
            }

            return rootDictionary;
        }
    }
}
