/*
 * Multiplier_Changed session event recording the chosen multiplier and whether the change came
 * from the menu or from running out of rolls.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMultiplierChangedEvent : BaseBKAnalyticsSessionEvent
    {
        private const string TRIGGERED_FROM_MENU = "Menu";
        private const string TRIGGERED_FROM_OUT_OF_ROLLS = "OutOfRolls";

        /// <summary>
        /// Serialized as Multiplier_Chosen and omitted when null.
        /// </summary>
        [JsonProperty("Multiplier_Chosen"), DefaultValue(null)]
        public int? MultiplierChosen { get; set; }
        public string TriggeredBy { get; set; }

        public BKAnalyticsMultiplierChangedEvent(int? multiplierChosen, bool outOfRolls)
        : base("Multiplier_Changed")
        {
            MultiplierChosen = multiplierChosen;
            // A true outOfRolls gives OutOfRolls; false gives Menu.
            TriggeredBy = outOfRolls ? TRIGGERED_FROM_OUT_OF_ROLLS : TRIGGERED_FROM_MENU;
        }
    }
}
