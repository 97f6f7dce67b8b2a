/*
 * Train cutscene actions: local arrival or local departure.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum TrainCutsceneActionType
    {
        ArriveLocal,
        DepartLocal
    }
}
