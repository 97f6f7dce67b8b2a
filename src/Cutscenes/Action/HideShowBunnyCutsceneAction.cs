/*
 * Shows a bunny when IsVisible is true and hides it otherwise; the bunny subsystem applies it at
 * once, so it never waits.
 */
using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class HideShowBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public HideShowBunnyCutsceneAction(DependencyBunnyType bunny, bool isVisible) : base(bunny, false)
        {
            IsVisible = isVisible;
        }

        public override BunnyActionType BunnyActionType { get { return BunnyActionType.ToggleVisibility; } }

        public bool IsVisible { get; private set; }
    }
}
