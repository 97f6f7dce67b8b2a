using System.Collections;
using BoardKings.Cutscenes.Action;

namespace BoardKings.Cutscenes.Subsystems
{
    /// <summary>
    /// A subsystem plays the cutscene steps of its kind; it registers itself with the cutscene
    /// system when initialized.
    /// </summary>
    public abstract class BaseCutsceneSubsystem : ICutsceneSubsystem
    {
        [Inject] public ICutsceneSystem CutsceneSystem { get; private set; }

        public abstract GeneralCutsceneActionType CutsceneSubsystemType { get; }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// True while a step is being played; a step that comes meanwhile is dropped.
        /// </summary>
        public bool IsWorking { get; protected set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
            CutsceneSystem.RegisterSubsystem(CutsceneSubsystemType, this);
            OnSubsystemInitialized();
        }

        public abstract IEnumerator HandleCutsceneAction(CutsceneActionBase action);

        protected virtual void OnSubsystemInitialized()
        {
        }
    }
}
