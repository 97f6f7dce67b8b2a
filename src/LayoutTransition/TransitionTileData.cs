/*
 * Holds one step of the player's walk along the transition path: where it stands, which way it
 * faces, how far it moves, and an optional resource to pick up.
 */
using UnityEngine;
using BoardKings.Economy;

namespace BoardKings.LayoutTransition
{
	public class TransitionTileData
	{
		public Vector3 StepPosition
		{
			get;
			set;
		}

		public Quaternion Direction
		{
			get;
			set;
		}

		public float DistanceToMove
		{
			get;
			set;
		}

		/// <summary>
		/// Null means the step has no pickup; SetupPickups skips such steps.
		/// </summary>
		public BKResource? TileResources
		{
			get;
			set;
		}
	}
}
