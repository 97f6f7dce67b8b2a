/*
 * Plain data shapes for landmarks. They cover the context passed when the landmark bar is opened,
 * bundle records naming an asset bundle with its id and version, and the catalog entry with
 * prices, sale state, bonus and collection timing.
 */
using System;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.ServerObjects;

namespace BoardKings.Landmarks.Data
{
	/// <summary>
	/// Context for opening the landmark bar. TriggerBy is nullable, so an opening can carry no
	/// analytics trigger.
	/// </summary>
	public class LandmarkBarTriggerData
	{
		public BKAnalyticsLandmarkScreenOpenTriggerType? TriggerBy { get; set; }
		public BuildingTileData BuildingTileData { get; set; }
		public bool ImmediateAnimation { get; set; }
	}

	[Serializable]
	public class LandmarkBundleData
	{
		public LandmarkBundleData()
		{
		}

		/// <summary>
		/// Copies id, asset bundle name and version from the raw serialized record.
		/// </summary>
		public LandmarkBundleData(LandmarkRawBundleData rawData)
		{
			Id = rawData.Id;
			AssetBundleName = rawData.AssetBundleName;
			Version = rawData.Version;
		}
		public int Id { get; set; }
		public string AssetBundleName { get; set; }
		public int Version { get; set; }
	}

	/// <summary>
	/// LandmarkService wraps each catalog entry in a Landmark and updates the collection timing
	/// fields after place and collect responses.
	/// </summary>
	public class LandmarkData
	{
		public int Id { get; set; }
		public string SpecialAbility { get; set; }
		public string Trigger { get; set; }
		public string Name { get; set; }
		public bool IsOnSale { get; set; }
		public BKResource SalePrice { get; set; }
		public BKResource Price { get; set; }
		public int DisplayDiscountPercent { get; set; }
		public string AssetBundleName { get; set; }
		public ItemBundleBadgeType ItemBundleBadge { get; set; }
		public byte NumberOfTiles { get; set; }
		public LandmarkBonusType BonusType { get; set; }
		/// <summary>
		/// Stored as a byte, as is NumberOfTiles.
		/// </summary>
		public byte DoubleFactor { get; set; }
		public string AnalyticsName { get; set; }

		public bool IsTimeDependent { get; set; }
		/// <summary>
		/// Null when the server gives no next collection time; LandmarkService overwrites it from
		/// place and collect responses.
		/// </summary>
		public long? NextCollectionUnixTimestamp { get; set; }
		public int CollectionIntervalInSeconds { get; set; }
	}

	/// <summary>
	/// Raw form with public fields; the LandmarkBundleData constructor copies it field by field.
	/// </summary>
	[Serializable]
	public class LandmarkRawBundleData
	{
		public int Id;
		public string AssetBundleName;
		public int Version;
	}
}
