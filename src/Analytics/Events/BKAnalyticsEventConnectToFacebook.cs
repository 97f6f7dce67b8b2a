/*
 * Reports a Facebook connect or disconnect as a session event named FB_Connect, and gives
 * AppsFlyer and Facebook a minimal representation named FBConnect.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventConnectToFacebook : BaseBKAnalyticsSessionEvent
	{
		private const string FB_ANALYTICS_EVENT_NAME = "FBConnect";
		/// <summary>
		/// Kept as the enum so the non-MixPanel representation can compare it; ActionType holds its
		/// string form.
		/// </summary>
		private readonly FacebookActionType _actionType;

		public BKAnalyticsEventConnectToFacebook(FacebookActionType actionType)
			: base("FB_Connect")
		{
			_actionType = actionType;
			ActionType = actionType.ToString();
		}

		public string ActionType { get; private set; }
		
		public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
		{
			return NonMixPanelDictionaryRepresentation();
		}

		public override Dictionary<string, object> FacebookDictionaryRepresentation()
		{
			return NonMixPanelDictionaryRepresentation();
		}

		/// <summary>
		/// Disconnects yield null instead of a dictionary, and connects yield only the event name
		/// entry.
		/// </summary>
		private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
		{
			if (_actionType == FacebookActionType.Disconnect)
			{
				return null;
			}

			var dictionary = new Dictionary<string, object>();
			dictionary[EVENT_NAME_ATTRIBUTE] = FB_ANALYTICS_EVENT_NAME;
			return dictionary;
		}
	}
}
