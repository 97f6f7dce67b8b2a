/*
 * Marker interfaces, one for each kind of cutscene subsystem, adding nothing to
 * ICutsceneSubsystem.
 */
namespace BoardKings.Cutscenes.Subsystems
{
    public interface IBunnyCutsceneSubsystem : ICutsceneSubsystem { }

    public interface ICameraCutsceneSubsystem : ICutsceneSubsystem { }

    public interface ITimeCutsceneSubsystem : ICutsceneSubsystem { }

    public interface ITrainCutsceneSubsystem : ICutsceneSubsystem { }
}
