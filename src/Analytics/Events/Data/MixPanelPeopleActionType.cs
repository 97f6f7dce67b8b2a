/*
 * Mixpanel people operations; StringEnumConverter writes each member's name, so set_once
 * serializes as "set_once".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BoardKings.Analytics.Events.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MixPanelPeopleActionType
    {
        set,
        set_once,
        add,
        append,
        union,
        unset,
        delete
    }
}
