/*
 * Plays a cutscene given as an ordered action list behind a promise, using subsystems registered
 * per action category, and reports whether one is playing.
 */
using BoardKings.Cutscenes.Subsystems;
using RSG;
using System.Collections.Generic;

namespace BoardKings.Cutscenes.Action
{
    public interface ICutsceneSystem
    {
        bool IsCutscenePlaying { get; }

        void RegisterSubsystem(GeneralCutsceneActionType cutsceneActionType, ICutsceneSubsystem subSystem);

        IPromise PlayCutscene(IList<CutsceneActionBase> cutsceneActionSequence);
    }
}
