/*
 * Collects person property updates grouped by action type, holding one
 * BKAnalyticsPeopleUpdateEvent per action type. Each Register call finds or creates the sub-event
 * for its action type and forwards the key and value to it, and GetSubEvents hands out the
 * resulting sub-events.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events.Data;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsComplexPeopleUpdateEvent
	{
		private Dictionary<MixPanelPeopleActionType, BKAnalyticsPeopleUpdateEvent> _internalUpdateEvents;
		private readonly Dictionary<string, object> _rootDictionary = new Dictionary<string, object>();
		private readonly Dictionary<string, object> _propertyDictionary = new Dictionary<string, object>();

		public BKAnalyticsComplexPeopleUpdateEvent()
		{
			_internalUpdateEvents = new Dictionary<MixPanelPeopleActionType, BKAnalyticsPeopleUpdateEvent>();
		}

		public void RegisterPersonData(PersonProperty key, object value, MixPanelPeopleActionType actionType)
		{
			var personaUpdateEvent = GetOrCreateSubEventByActionType(actionType);
			personaUpdateEvent.RegisterPersonData(key, value);
		}

		public void RegisterDynamicPersonData(string key, object value, MixPanelPeopleActionType actionType)
		{
			var personaUpdateEvent = GetOrCreateSubEventByActionType(actionType);
			personaUpdateEvent.RegisterDynamicPersonData(key, value);
		}

		/// <summary>
		/// Returns the dictionary's live value collection, so sub-events created afterwards also
		/// appear in it.
		/// </summary>
		public ICollection<BKAnalyticsPeopleUpdateEvent> GetSubEvents()
		{
			return _internalUpdateEvents.Values;
		}

		/// <summary>
		/// Creates a sub-event the first time an action type is seen, so repeated registrations
		/// with one type land in the same sub-event.
		/// </summary>
		private BKAnalyticsPeopleUpdateEvent GetOrCreateSubEventByActionType(MixPanelPeopleActionType actionType)
		{
			BKAnalyticsPeopleUpdateEvent personaUpdateEvent;
			if (!_internalUpdateEvents.TryGetValue(actionType, out personaUpdateEvent))
			{
				personaUpdateEvent = new BKAnalyticsPeopleUpdateEvent(actionType);
				_internalUpdateEvents[actionType] = personaUpdateEvent;
			}

			return personaUpdateEvent;
		}
	}
}
