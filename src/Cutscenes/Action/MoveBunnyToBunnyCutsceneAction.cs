/*
 * Moves a bunny up to another bunny by walking or jumping; the bunny subsystem stops it a fixed
 * distance short, on the side it comes from.
 */
using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class MoveBunnyToBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public MoveBunnyToBunnyCutsceneAction(DependencyBunnyType bunny, DependencyBunnyType targetBunny, bool isJump = false, bool shouldWait = false)
            : base(bunny, shouldWait)
        {
            TargetBunny = targetBunny;
            IsJump = isJump;
        }

        /// <summary>
        /// IsJump picks the jump action type or the walk action type.
        /// </summary>
        public override BunnyActionType BunnyActionType { get { return IsJump ? BunnyActionType.JumpToBunny : BunnyActionType.MoveToBunny; } }

        public DependencyBunnyType TargetBunny { get; private set; }
        public bool IsJump { get; private set; }
    }
}
