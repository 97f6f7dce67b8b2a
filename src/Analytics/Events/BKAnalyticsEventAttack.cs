/*
 * Holds the fields of an attack analytics event, filled in by the caller after construction; the
 * earned totals carry DefaultValue(0) for Json.NET default handling.
 */
using System.ComponentModel;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventAttack : BaseBKAnalyticsSessionEvent
	{
		public int TravelId;
		public int AttackId;
		public string Result;
		public int RemoteBuildingLevel;
		public int RemoteBuildingTileId;
		public int RemoteBoardLevel;
		public string RemoteBuildingType;
		public int RemoteBuildingId;

		[DefaultValue(0)]
		public long TotalCoinsEarned;
		[DefaultValue(0)]
		public long TotalCashEarned;
		[DefaultValue(0)]
		public int TotalGemsEarned;
		public string RemoteUserId;

		public BKAnalyticsEventAttack(): base("Attack")
		{
		}
	}
}
