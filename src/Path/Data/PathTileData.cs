/*
 * Holds serializable per-tile path data plus a view wrapper that pairs that data with a tile
 * definition for placement and stepping. PathTileData can be copied with Clone and written as a
 * caret-delimited text record. PathTileViewData sorts by path index and reads most of its geometry
 * from the definition.
 */
using System;
using BoardKings.Board;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Tool;
using BoardKings.Mingleboard.Data;
using BoardKings.Police;
using BoardKings.Scriptables;
using UnityEngine;

namespace BoardKings.Path.Data
{
	[Serializable]
	public class PathTileData
	{
		public byte LinkedBuildingIndex { get; set; }
		public bool HasCop { get; set; }
		public CopType? CopType { get; set; }
		public RiskType RiskType { get; set; }
		public DistrictType District { get; set; }
		public bool HasMiniGame { get; set; }

		/// <summary>
		/// Every property is a value type or nullable value type, so the copy shares no state with
		/// the original.
		/// </summary>
		public PathTileData Clone()
		{
			return new PathTileData
			{
				LinkedBuildingIndex = LinkedBuildingIndex,
				HasCop				= HasCop, 
				CopType				= CopType,
				RiskType			= RiskType,
				District			= District,
				HasMiniGame			= HasMiniGame

			};
		} 

		public string GetDataString(int tileIndex)
		{
			// For example, index 7, building 2, no cop, district 1 and risk 0 give
			// ^7,2,False,1,0^; CopType and HasMiniGame are not written.
			return string.Format("^{0},{1},{2},{3},{4}^", tileIndex, LinkedBuildingIndex, HasCop, (int) District, (int) RiskType);
		}
	}

	public class PathTileViewData : IViewTile, IComparable<PathTileViewData>
	{
		public PathTileData PathTile;
		
		private DefinitionTile _tileDefinition;
		
		/// <summary>
		/// Stays -1 until an index is assigned.
		/// </summary>
		public int PathTileIndex = -1;

		public PathTileViewData()
		{
			MingleTileType = MingleTileType.Empty;
		}

		/// <summary>
		/// Write-only; StepData, TileType, Position, Left, Right and Up all read through it, so it
		/// must be set before any of them is used.
		/// </summary>
		public DefinitionTile TileDefinition
		{
			set { _tileDefinition = value; }
		}

		public float DistanceFromPreviousTile { get; set; }
		
		public MingleTileType MingleTileType { get; set; }

		public int CompareTo(PathTileViewData other)
		{
			// Subtraction gives ascending order by PathTileIndex; for example, 3 compared with 5
			// yields -2.
			return PathTileIndex - other.PathTileIndex;
		}

		#region IViewTile

		public ScriptableStepAnimationData StepData
		{
			get { return _tileDefinition.StepData; }
		}

		public TileType TileType
		{
			get { return _tileDefinition.Type; }
		}

		public Vector3 Position
		{
			get { return _tileDefinition.transform.position; }
		}

		/// <summary>
		/// Stored on this object rather than read from the definition, unlike the other directions.
		/// </summary>
		public Vector3 Forward { get; set; }

		public Vector3 Left
		{
			get { return _tileDefinition.Left; }
		}

		public Vector3 Right
		{
			get { return _tileDefinition.Right; }
		}

		public Vector3 Up
		{
			get { return _tileDefinition.Up; }
		}

		#endregion
	}
}
