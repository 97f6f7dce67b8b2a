/*
 * Cutscene handler for one action category, set up by Initialize; each action is handled as an
 * IEnumerator, so it can be stepped over several frames.
 */
using BoardKings.Cutscenes.Action;
using System.Collections;

namespace BoardKings.Cutscenes.Subsystems
{
    public interface ICutsceneSubsystem
    {
        GeneralCutsceneActionType CutsceneSubsystemType { get; }

        void Initialize();

        IEnumerator HandleCutsceneAction(CutsceneActionBase action);
    }
}
