/*
 * Holds a camera follow step, built with either a dependency bunny or a Transform plus the follow
 * time; ShouldWait defaults to false.
 */
using BoardKings.DependencyBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    /// <summary>
    /// Follows an object, or a dependency bunny when one is named, for FollowDuration seconds.
    /// </summary>
    public class CameraFollowCutsceneAction : CameraCutsceneActionBase
    {
        public CameraFollowCutsceneAction(DependencyBunnyType bunnyToFollow, float followDuration, bool shouldWait = false) : base(shouldWait)
        {
            BunnyToFollow = bunnyToFollow;
            FollowDuration = followDuration;
        }

        public CameraFollowCutsceneAction(Transform objectToFollow, float followDuration, bool shouldWait = false) : base(shouldWait)
        {
            ObjectToFollow = objectToFollow;
            FollowDuration = followDuration;
        }

        public override CameraActionType CameraActionType { get { return CameraActionType.CameraFollow; } }

        /// <summary>
        /// Nullable so that it has a value only when the bunny constructor was used; the Transform
        /// constructor leaves it null and sets ObjectToFollow instead.
        /// </summary>
        public DependencyBunnyType? BunnyToFollow { get; private set; }
        public Transform ObjectToFollow { get; private set; }
        public float FollowDuration { get; private set; }
    }
}
