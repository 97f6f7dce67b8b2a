using System;
using System.Collections.Generic;
using MideRel.Logs;

namespace MideRel.Appsflyer
{
	/// <summary>
	/// Attribution without the attribution SDK: every install is organic, events are only logged,
	/// and the id is this device's identifier.
	/// </summary>
	public class AppsflyerManager : IAppsflyerManager
	{
		private const string ORGANIC_CONVERSION_DATA = "{\"af_status\":\"Organic\",\"is_first_launch\":true}";

		public string AppsflyerId
		{
			get { return JellyUniqueIdentifierUtil.GetUniqueIdentifier(); }
		}

		public void TrackEvent(string eventName, string eventValue)
		{
			JalsaVio.Log("Appsflyer event {0}: {1}", LogLevelType.Trace, eventName, eventValue);
		}

		public void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
		{
			JalsaVio.Log("Appsflyer event {0} with {1} values", LogLevelType.Trace, eventName, eventValues == null ? 0 : eventValues.Count);
		}

		public void ProcessConversionData(Action<AppsflyerConversionData> callback)
		{
			if (callback != null)
			{
				callback(new AppsflyerConversionData(ORGANIC_CONVERSION_DATA));
			}
		}
	}
}
