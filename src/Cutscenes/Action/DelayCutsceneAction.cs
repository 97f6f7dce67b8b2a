/*
 * A timed pause step; it always passes ShouldWait true to the base, so the cutscene waits for it.
 */
namespace BoardKings.Cutscenes.Action
{
    public class DelayCutsceneAction : CutsceneActionBase
    {
        public DelayCutsceneAction(float delay) : base(true)
        {
            Delay = delay;
        }

        public override GeneralCutsceneActionType ActionType { get { return GeneralCutsceneActionType.TimeAction; } }

        public float Delay { get; private set; }
    }
}
