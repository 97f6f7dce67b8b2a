/*
 * Board expansion data: added building types, per-tile building and district arrays, and a tile
 * count stored as a byte.
 */
using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.LoginSettings
{
	public class BoardExpansion
	{
		public BuildingType[] AddedBuildings;
		public byte[] TileToBuildingMap;
		public DistrictType[] TileToDistrictMap;
		public byte NumberOfTiles { get; set; }
	}
}
