/*
 * Places a bunny at a position and rotation. The bunny subsystem activates it there and returns no
 * promise, so the step never waits.
 */
using BoardKings.DependencyBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class SpawnBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public SpawnBunnyCutsceneAction(DependencyBunnyType bunny, Vector3 position, Quaternion rotation) : base(bunny, false)
        {
            Position = position;
            Rotation = rotation;
        }

        public override BunnyActionType BunnyActionType { get { return BunnyActionType.Spawn; } }

        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }
    }
}
