/*
 * Plays one animation on a bunny. ShouldWait is always false, and the bunny subsystem returns no
 * promise for it, so nothing waits.
 */
using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class AnimateBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public AnimateBunnyCutsceneAction(DependencyBunnyType bunny, BunnyAnimationType animationType) : base(bunny, false)
        {
            AnimationType = animationType;
        }

        public override BunnyActionType BunnyActionType { get { return BunnyActionType.Animate; } }

        public BunnyAnimationType AnimationType { get; private set; }
    }
}
