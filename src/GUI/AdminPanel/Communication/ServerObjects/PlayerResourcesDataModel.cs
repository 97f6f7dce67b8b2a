/*
 * JSON shapes for an admin change of player state. ChangeablePlayerFields wraps a resources object
 * under the name "Resources". PlayerResourcesFieldModel holds nullable keys, gems and rolls that
 * serialize under the short names k, p and e.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace BoardKings.GUI.AdminPanel.Communication.ServerObjects {
    public class ChangeablePlayerFields
    {
        [JsonProperty("Resources")]
        [CanBeNull]
        public PlayerResourcesFieldModel Resources { get; set; }


        public static ChangeablePlayerFields CreatePlayerFieldsWithResources(PlayerResourcesFieldModel resources)
        {
            var model = new ChangeablePlayerFields
            {
                Resources = resources
            };
            return model;
        }
    }

    /// <summary>
    /// Null fields are left out of the JSON, so the server only receives the values that were set.
    /// </summary>
    public class PlayerResourcesFieldModel
    {
        /// <summary>
        /// Keys.
        /// </summary>
        [JsonProperty("k",NullValueHandling = NullValueHandling.Ignore)]
        [CanBeNull] public long? Keys { get; set; }

        /// <summary>
        /// PremiumCurrency.
        /// </summary>
        [JsonProperty("p",NullValueHandling = NullValueHandling.Ignore)]
        [CanBeNull] public int? Gems { get; set; }

        /// <summary>
        /// Extra Rolls.
        /// </summary>
        [JsonProperty("e",NullValueHandling = NullValueHandling.Ignore)]
        [CanBeNull] public int? Rolls { get; set; }
        

        /// <summary>
        /// True when at least one field is set. With all three null the serialized object would be
        /// empty.
        /// </summary>
        public bool IsValid() {
            return Keys != null || Gems != null || Rolls != null;
        }

        /// <summary>
        /// Fills only fields that are still null, and only with non-null arguments. For example,
        /// Gems 5 with gems 9 stays 5, and Gems null with gems 9 becomes 9.
        /// </summary>
        public void PopulateDefaults(long? keys=null, int? gems=null, int? rolls=null) {
            if (Keys == null && keys != null) Keys = keys;
            if (Gems == null && gems != null) Gems = gems;
            if (Rolls == null && rolls != null) Rolls = rolls;
        }

        public override string ToString()
        {
            return string.Format("keys {0} Gems {1} Rolls {2}", Keys, Gems, Rolls);
        }

        public static PlayerResourcesFieldModel CreatePlayerResources(long? keys = null, int? gems = null, int? rolls = null)
        {
            return new PlayerResourcesFieldModel{Keys = keys, Gems = gems, Rolls = rolls};
        }
    }
}
