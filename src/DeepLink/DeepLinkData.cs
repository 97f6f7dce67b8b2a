/*
 * Holds an immutable pair: a deep-link id and the analytics type reported with it.
 */
using System;

namespace BoardKings.DeepLink
{
	public class DeepLinkData
	{
		public string Id
		{
			get;
			private set;
		}
		public string AnalyticsType
		{
			get;
			private set;
		}

		public DeepLinkData(string id, string analyticsType)
		{
			Id = id;
			AnalyticsType = analyticsType;
		}

		public static DeepLinkData CreateWithGUIDId()
		{
			return CreateWithGUIDId(null);
		}

		/// <summary>
		/// Guid.ToString() gives the 36-character hyphenated form; the parameterless overload
		/// leaves AnalyticsType null.
		/// </summary>
		public static DeepLinkData CreateWithGUIDId(string analyticsType)
		{
			return new DeepLinkData(Guid.NewGuid().ToString(), analyticsType);
		}
	}
}
