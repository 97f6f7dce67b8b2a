/*
 * A camera step that resets the camera and carries an Immediate flag; the caller chooses whether
 * the cutscene waits for it.
 */
namespace BoardKings.Cutscenes.Action
{
    public class ResetCameraCutsceneAction : CameraCutsceneActionBase
    {
        public ResetCameraCutsceneAction(bool immediate, bool shouldWait) : base(shouldWait)
        {
            Immediate = immediate;
        }

        public override CameraActionType CameraActionType { get { return CameraActionType.ResetCamera; } }

        public bool Immediate { get; private set; }
    }
}
