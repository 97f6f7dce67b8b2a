/*
 * Stops all movement of one bunny; it carries no data beyond the bunny and never waits.
 */
using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class StopBunnyMovementCutsceneAction : BunnyCutsceneActionBase
    {
        public StopBunnyMovementCutsceneAction(DependencyBunnyType bunny) : base(bunny, false)
        {
        }

        public override BunnyActionType BunnyActionType { get { return BunnyActionType.StopMovement; } }
    }
}
