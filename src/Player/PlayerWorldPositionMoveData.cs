using System.Collections.Generic;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Player
{
    /// <summary>
    /// Holds all information relevant to any change in player's screen position. Used for moving the player between tiles.
    /// </summary>
    public class PlayerWorldPositionMoveData
    {
        /// <summary>
        /// Holds data for each movement step.
        /// </summary>
        public List<PlayerWorldPositionStepMoveData> Steps { get; private set; }

        /// <summary>
        /// Initial rotation just before the steps are started.
        /// </summary>
        public Quaternion StartRotation { get; set; }

        /// <summary>
        /// Starts with an empty step list; callers append steps in travel order.
        /// </summary>
        public PlayerWorldPositionMoveData()
        {
            Steps = new List<PlayerWorldPositionStepMoveData>();
        }
    }

    /// <summary>
    /// One leg of a move between tiles. The final leg is flagged by IsLastStep.
    /// </summary>
    public class PlayerWorldPositionStepMoveData
    {
        /// <summary>
        /// The player's world position for this step.
        /// </summary>
        public Vector3 StepPosition { get; set; }

        /// <summary>
        /// World position offset data for this step. Relevant for relative movement between children views inside TileStack.
        /// </summary>
        public Vector3 PositionOffset { get; set; }

        /// <summary>
        /// The target rotation for this step.
        /// </summary>
        public Quaternion Direction { get; set; }

        /// <summary>
        /// The length of the movement step in world space.
        /// </summary>
        public float DistanceToMove { get; set; }

        /// <summary>
        /// Indicates whether this step is the last step of the movement.
        /// </summary>
        public bool IsLastStep { get; set; }

        /// <summary>
        /// Resources the player has earned for just passing through this tile.
        /// </summary>
        public BKResource ResourcesEarned { get; set; }
    }
}
