/*
 * Top-level cutscene action categories; subsystems register under and report one of these.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum GeneralCutsceneActionType
    {
        BunnyAction,
        CameraAction,
        TrainAction,
        TimeAction
    }
}
