namespace BoardKings.Cutscenes.Action
{
    /// <summary>
    /// One step of a cutscene; the subsystem of its ActionType plays it.
    /// </summary>
    public abstract class CutsceneActionBase
    {
        protected CutsceneActionBase(bool shouldWait)
        {
            ShouldWait = shouldWait;
        }

        public abstract GeneralCutsceneActionType ActionType { get; }

        /// <summary>
        /// Whether the cutscene waits for this step to finish before the next one.
        /// </summary>
        public bool ShouldWait { get; private set; }
    }
}
