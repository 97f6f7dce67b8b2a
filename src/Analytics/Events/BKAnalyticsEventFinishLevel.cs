/*
 * Reports a finished level to non-MixPanel targets under an event name that includes the level
 * number.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventFinishLevel : BaseBKNonMixPanelEvent
	{
		private const string FINISH_LEVEL_FORMAT = "Finish_Level_{0}";
		private readonly int _finishedPlevel;

		public BKAnalyticsEventFinishLevel(int finishedPlevel) : base("Finish_Level")
		{
			_finishedPlevel = finishedPlevel;
		}
		/// <summary>
		/// For example, level 7 gives the event name Finish_Level_7; no other entries are added.
		/// </summary>
		public override Dictionary<string, object> NonMixPanelDictionaryRepresentation()
		{
			var dictionary = new Dictionary<string, object>();
			dictionary[EVENT_NAME_ATTRIBUTE] = string.Format(FINISH_LEVEL_FORMAT, _finishedPlevel);
			return dictionary;
		}
	}
}
