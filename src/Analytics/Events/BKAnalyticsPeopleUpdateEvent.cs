/*
 * Builds a MixPanel people-update payload whose root has a single key, "$" plus the action type's
 * name. That key maps to a property dictionary that the Register methods fill. EventName is null,
 * and the payload is read through GetDataDictionary.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events.Data;
using MideRel.Analytics;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsPeopleUpdateEvent : AbstractAnalyticsEvent
    {
        public override string EventName
        {
            get
            {
                return null;
            }
        }

        private readonly MixPanelPeopleActionType _mixPanelPeopleAction;
        private readonly Dictionary<string, object> _rootDictionary = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _propertyDictionary = new Dictionary<string, object>();

        public BKAnalyticsPeopleUpdateEvent(MixPanelPeopleActionType actionType)
        {
            string actionTypeName = GetActionTypeName(actionType);
            _mixPanelPeopleAction = actionType;
            // The property dictionary is stored by reference, so later registrations appear in the
            // root without rebuilding it.
            _rootDictionary[actionTypeName] = _propertyDictionary;
        }

        public void RegisterPersonData(PersonProperty key, object value)
        {
            RegisterDynamicPersonData(key.ToString(), value);
        }

        /// <summary>
        /// Registering an existing key overwrites its previous value.
        /// </summary>
        public void RegisterDynamicPersonData(string key, object value)
        {
            _propertyDictionary[key] = value;
        }

        public Dictionary<string, object> GetDataDictionary()
        {
            // This is a shallow copy: the caller gets its own root, but the nested property
            // dictionary is shared, so later registrations still show through it.
            return new Dictionary<string, object>(_rootDictionary);
        }

        private string GetActionTypeName(MixPanelPeopleActionType actionType)
        {
            const string mixPanelPeopleActionTypeSet = "$";
            return mixPanelPeopleActionTypeSet + actionType;
        }

        public override string ToString()
        {
            return string.Format("[BKAnalyticsPeopleUpdateEvent: {0}]", JsonUtil.Serialize(_rootDictionary));
        }
    }
}
