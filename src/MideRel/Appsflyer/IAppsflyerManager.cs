using System;
using System.Collections.Generic;

namespace MideRel.Appsflyer
{
	/// <summary>
	/// Install attribution and event tracking.
	/// </summary>
	public interface IAppsflyerManager
	{
		string AppsflyerId { get; }

		void TrackEvent(string eventName, string eventValue);
		void TrackRichEvent(string eventName, Dictionary<string, string> eventValues);

		/// <summary>
		/// Calls back once with the install's conversion data (or its error).
		/// </summary>
		void ProcessConversionData(Action<AppsflyerConversionData> callback);
	}
}
