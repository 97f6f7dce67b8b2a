using BoardKings.DependencyBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    /// <summary>
    /// Walks or jumps a bunny to a spot; with UseRotation it takes the given rotation on arrival.
    /// A duration of zero or less lets the bunny move at its own pace.
    /// </summary>
    public class MoveBunnyToLocationCutsceneAction : BunnyCutsceneActionBase
    {
        public MoveBunnyToLocationCutsceneAction(DependencyBunnyType bunny, Vector3 position, Quaternion rotation, bool isJump, bool shouldWait,
                                                 bool useRotation = false, float duration = 0f)
            : base(bunny, shouldWait)
        {
            Position = position;
            Rotation = rotation;
            IsJump = isJump;
            UseRotation = useRotation;
            Duration = duration;
        }

        public override BunnyActionType BunnyActionType { get { return IsJump ? BunnyActionType.JumpToPosition : BunnyActionType.MoveToPosition; } }

        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }
        public bool IsJump { get; private set; }
        public bool UseRotation { get; private set; }
        public float Duration { get; private set; }
    }
}
