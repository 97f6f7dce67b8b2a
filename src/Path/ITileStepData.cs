/*
 * One step on the path: tile index, building type, a nullable tile kind, the view tile and whether
 * a cop is present.
 */
using UnityEngine;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Mingleboard.Data;


namespace BoardKings.Path
{
	public interface ITileStepData
	{
		int PathTileIndex { get; }
		BuildingType BuildingType { get; }
		MingleTileType? MingleTileType { get; }

        IViewTile Tile { get; }
        bool HasCop { get; }
	}
}
