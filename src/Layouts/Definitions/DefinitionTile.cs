using UnityEngine;

using BoardKings.Layouts.Tool;
using BoardKings.Scriptables;


namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Tile definition – contains all the specific
    /// information about tile type.
    /// </summary>
    public class DefinitionTile : MonoBehaviour
    {
        public int                  Id;
        /// <summary>
        /// Decides the tile's materials and its building through the Types helpers.
        /// </summary>
        public TileType Type;
        public bool                 FlipUV;
        public bool                 FlipUVProgress;
        public string               ModelName;
        /// <summary>
        /// Local orientation of the tile; the direction properties below are this rotation applied
        /// to the unit axes.
        /// </summary>
        public Quaternion           Direction;
        public TileActiveProgressType   ActiveProgress;

        [Header("Optional")]
        [Tooltip("Optional Overriding Step Animation Data")]
        public ScriptableStepAnimationData StepData;


        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public Vector3 Right
        {
            get
            {
                return Direction * Vector3.right;
            }
        }

        /// <summary>
        /// Gets the forward.
        /// </summary>
        /// <value>The forward.</value>
        public Vector3 Forward
        {
            get
            {
                return Direction * Vector3.forward;
            }
        }

        /// <summary>
        /// Gets the left.
        /// </summary>
        /// <value>The left.</value>
        public Vector3 Left
        {
            get
            {
                return Direction * Vector3.left;
            }
        }

        /// <summary>
        /// Gets the up.
        /// </summary>
        /// <value>The up.</value>
        public Vector3 Up
        {
            get
            {
                return Direction * Vector3.up;
            }
        }
    }
}
