/*
 * A camera step that carries the MoveCameraData to move the camera by; the caller sets whether the
 * cutscene waits for it.
 */
using BoardKings.GameCamera.Data;

namespace BoardKings.Cutscenes.Action
{
    public class MoveCameraCutsceneAction : CameraCutsceneActionBase
    {
        public MoveCameraCutsceneAction(MoveCameraData moveCameraData, bool shouldWait) : base(shouldWait)
        {
            MoveCameraData = moveCameraData;
        }

        public override CameraActionType CameraActionType { get { return CameraActionType.MoveCamera; } }

        public MoveCameraData MoveCameraData { get; private set; }
    }
}
