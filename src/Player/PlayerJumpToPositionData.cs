using UnityEngine;

namespace BoardKings.Player
{
    /// <summary>
    /// Target of a jump; a null Forward means the facing is not set.
    /// </summary>
    public class PlayerJumpToPositionData
    {
        public Vector3 ToPosition;
        public Vector3 TargetScale;
        public Vector3? Forward;
    }

    /// <summary>
    /// Adds an explicit start point to the jump.
    /// </summary>
    public class PlayerJumpFromPositionToPositionData : PlayerJumpToPositionData
    {
        public Vector3 FromPosition;
    }
}
