using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    /// <summary>
    /// A step played by the bunny subsystem on one dependency bunny.
    /// </summary>
    public abstract class BunnyCutsceneActionBase : CutsceneActionBase
    {
        protected BunnyCutsceneActionBase(DependencyBunnyType bunny, bool shouldWait) : base(shouldWait)
        {
            Bunny = bunny;
        }

        public override GeneralCutsceneActionType ActionType { get { return GeneralCutsceneActionType.BunnyAction; } }

        public abstract BunnyActionType BunnyActionType { get; }

        public DependencyBunnyType Bunny { get; private set; }
    }
}
