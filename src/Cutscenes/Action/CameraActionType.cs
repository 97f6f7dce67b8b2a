/*
 * Camera actions in cutscenes: move, pan, reset, or follow.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum CameraActionType
    {
        MoveCamera,
        PanCamera,
        ResetCamera,
        CameraFollow
    }
}
